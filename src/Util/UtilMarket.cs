/*
 * Opens store pages by building a URL and handing it to Application.OpenURL; the UtilMarket
 * component has no members.
 */
using UnityEngine;

public class UtilMarket : MonoBehaviour {

}

namespace Util
{
    public class Market
    {
        public static void ShowGooglePlay(string name)
        {
            // The package name is inserted without escaping.
            var url = string.Format("https://play.google.com/store/apps/details?id={0}", name);
            Application.OpenURL(url);
        }

        public static void ShowAppStore(string country, string appname, string appid)
        {
            // The country and app name become path segments, and the app id follows "id".
            var url = string.Format("http://itunes.apple.com/{0}/app/{1}/id{2}?mt=8", country, appname, appid);
            Application.OpenURL(url);
        }
    }
}

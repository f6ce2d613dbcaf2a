// Engine stand-in: Application, Debug and WWW, on this machine's OS, console and files or network.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer,
    }

    public enum SystemLanguage
    {
        English,
        Korean,
        Unknown,
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // Never gives an editor, iPhone or Android value, unlike Unity.
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }

        public static string persistentDataPath
        {
            get { return Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game")).FullName; }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName)
                {
                    case "ko": return SystemLanguage.Korean;
                    case "en": return SystemLanguage.English;
                }
                // Only Korean and English are mapped, and any other culture gives Unknown, where
                // Unity reports the actual language.
                return SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }

        public static void Quit()
        {
            Environment.Exit(0);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception e)
        {
            Console.WriteLine("Exception: " + e);
        }
    }

    // file:// 은 파일을 읽고 http(s):// 는 내려받는다
    public class WWW
    {
        static readonly HttpClient Http = new HttpClient();
        readonly Task<byte[]> Fetch;

        public WWW(string url)
        {
            Fetch = url.StartsWith("file://") ? Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath)) : Http.GetByteArrayAsync(url);
        }

        public bool isDone
        {
            get { return Fetch.IsCompleted; }
        }

        public byte[] bytes
        {
            get { return Fetch.IsCompletedSuccessfully ? Fetch.Result : new byte[0]; }
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(bytes); }
        }

        public Texture2D texture
        {
            // Gives a blank 2x2 texture whenever any bytes arrived, not the decoded image that
            // Unity returns.
            get { return bytes.Length > 0 ? new Texture2D(2, 2) : null; }
        }
    }
}

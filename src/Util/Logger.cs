/*
 * Prefixes each message with the current local time and sends it to Unity's console; Log and
 * Output write at info level, Error at error level.
 */
using System;
using UnityEngine;

namespace Util
{
    public class Logger
    {
        /// <summary>
        /// 打印日志
        /// </summary>
        public static void Log( string str)
        {
            // The time uses slashes in the clock part too, so a message reads "[yy/MM/dd HH/mm/ss]
            // text".
            string s = string.Format("[{0:yy/MM/dd HH/mm/ss}]", System.DateTime.Now) + " " + str;
            Debug.Log(s);
        }

        /// <summary>
        /// 错误
        /// </summary>
        public static void Error(string str)
        {
            string s = string.Format("[{0:yy/MM/dd HH/mm/ss}]", System.DateTime.Now) + " " + str;
            Debug.LogError(s);
        }

        public static void Output(string str)
        {
            string s = string.Format("[{0:yy/MM/dd HH/mm/ss}]", System.DateTime.Now) + " " + str;
            Debug.Log(s);
        }
    }
}

/*
 * Localizes UI text by using the Chinese text itself as the lookup key. GetString returns the key
 * unchanged for Chinese and otherwise looks it up in a tab-separated file loaded on its first
 * non-Chinese call. Language and sign-in method share one settings loader, run lazily by whichever
 * getter is called first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace CoursePlayer
{
    /// <summary>
    /// Language and sign-in method from language.xml beside the program, and the texts of the
    /// current language from lang/&lt;language&gt;.txt; everything is read once, on first use.
    /// </summary>
    static class GlobalResource
    {
        private static string language;
        private static string verification;
        private static Dictionary<string, string> strings;

        // 程序所在的目录
        private static string ProgramDirectory
        {
            // BaseDirectory normally ends with a separator, so GetDirectoryName just drops it and
            // yields the program folder itself.
            get { return Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory); }
        }

        // 读取language.xml，缺少的项使用默认值
        private static void LoadSettings()
        {
            string lang = "Chinese";
            string method = "cos";
            string configFile = Path.Combine(ProgramDirectory, "language.xml");
            if (File.Exists(configFile))
            {
                // XDocument.Load throws on malformed XML; nothing here catches it, so it reaches
                // whoever called the first getter.
                XDocument doc = XDocument.Load(configFile);
                XElement langElement = doc.Root.Element("CurrentLanguage");
                if (langElement != null)
                {
                    lang = langElement.Value;
                }
                XElement verificationElement = doc.Root.Element("Verification");
                if (verificationElement != null)
                {
                    method = verificationElement.Value;
                }
            }
            // Both fields are set together, so one load serves both getters. A missing element
            // keeps its default; e.g. a file with only CurrentLanguage still yields "cos".
            verification = method;
            language = lang;
        }

        public static string GetLanguage()
        {
            if (language == null)
            {
                LoadSettings();
            }
            return language;
        }

        public static string GetVerificationMethod()
        {
            if (verification == null)
            {
                LoadSettings();
            }
            return verification;
        }

        // 国内版只使用COS登录，其它登录方式都是国际版
        public static bool IsGlobalVersion()
        {
            // Any verification value other than exactly "cos", including one differing only in
            // case, counts as global.
            return GetVerificationMethod() != "cos";
        }

        // 以中文文本为键，取得当前语言的文本；没有翻译时返回键本身
        public static string GetString(string key)
        {
            string lang = GetLanguage();
            if (lang == "Chinese")
            {
                return key;
            }
            if (strings == null)
            {
                Dictionary<string, string> dict = new Dictionary<string, string>();
                string stringsFile = Path.Combine(ProgramDirectory, "lang", lang + ".txt");
                if (File.Exists(stringsFile))
                {
                    foreach (string line in File.ReadAllLines(stringsFile, Encoding.UTF8))
                    {
                        int tab = line.IndexOf('\t');
                        // Lines without a tab, or beginning with one and so having an empty key,
                        // are skipped.
                        if (tab <= 0)
                        {
                            continue;
                        }
                        // A literal backslash-n becomes a real newline in both key and value, so
                        // multi-line texts can be matched. A later duplicate key overwrites an
                        // earlier one.
                        string k = line.Substring(0, tab).Replace("\\n", "\n");
                        string v = line.Substring(tab + 1).TrimEnd('\r').Replace("\\n", "\n");
                        dict[k] = v;
                    }
                }
                // The dictionary is cached even when the file is missing, so every later lookup
                // falls back to the key without reading the disk again.
                strings = dict;
            }
            string text;
            // The null check is needed because TryGetValue throws on a null key; a null key is
            // simply returned as null.
            if (key != null && strings.TryGetValue(key, out text))
            {
                return text;
            }
            return key;
        }
    }
}

/*
 * Static and instance helpers for opening a browser, listing and deleting files, granting the
 * built-in Users group full control over directory trees, making HTTP and SOAP calls, MD5 hashing,
 * watermarking PDFs, naming the Windows version, checking network adapters and validating JSON.
 * The methods share no state and need no call order; each works only from its arguments and the
 * system. Most file and ACL helpers catch exceptions and show them in a message box instead of
 * throwing. The SOAP call lets exceptions reach the caller, while the GET call returns the
 * exception message as its text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Net;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace CoursePlayer
{
    /// <summary>
    /// Groups unrelated helpers; most are static, but GetAllFileNames and IsServerFileExist need an
    /// instance.
    /// </summary>
    class ToolFunctions
    {
        /// <summary>
        /// Opens an address in the system's browser. Mono 6 on Linux no longer hands addresses to xdg-open
        /// (Process.Start(url) throws "Cannot find the specified file", mono/mono#19836), so there it is called directly.
        /// </summary>
        public static void OpenInSystemBrowser(string url)
        {
            // On Unix, xdg-open is started as a program with the address in double quotes so it
            // arrives as one argument; UseShellExecute must be false for that.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdg-open", "\"" + url + "\"") { UseShellExecute = false });
            else
                System.Diagnostics.Process.Start(url);
        }

        /// <summary>
        /// Returns bare file names without their directory, from the top level only; subdirectories
        /// are not searched, and a missing directory throws to the caller.
        /// </summary>
        public List<string> GetAllFileNames(string directoryPath)// Récupérer tous les noms des fichiers s'il y a
        {
            List<string> fileNames = new List<string>();

            // 获取当前目录中的所有文件
            string[] filePaths = Directory.GetFiles(directoryPath);

            // 将文件名添加到 List 中
            foreach (string filePath in filePaths)
            {
                string fileName = Path.GetFileName(filePath);
                fileNames.Add(fileName);
            }
            return fileNames;
        }

        // Donner tous les droits au groupe Utilisateurs
        public static int SetFullControlForUsers(string path, bool isRecursion)
        {
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(path);
                DirectorySecurity directorySecurity = directoryInfo.GetAccessControl();
                // The built-in Users group is resolved by its well-known SID rather than by name,
                // so it is found even where the group has a localized name.
                SecurityIdentifier userSid = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);

                // Container and object inheritance let files and subdirectories that inherit
                // permissions from this directory also receive the rule.
                directorySecurity.AddAccessRule(new FileSystemAccessRule(
                    userSid,
                    FileSystemRights.FullControl,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None,
                    AccessControlType.Allow));

                // Nothing changes on disk until SetAccessControl writes the modified security
                // descriptor back.
                directoryInfo.SetAccessControl(directorySecurity);

                // Si isRecursion est vrai, traiter aussi les sous-répertoires
                if (isRecursion)
                {
                    DirectoryInfo[] childDirectories = directoryInfo.GetDirectories();
                    foreach (DirectoryInfo directory in childDirectories)
                    {
                        // The child's return value is not checked: a failure there shows its own
                        // message box, and this loop goes on with the next sibling.
                        SetFullControlForUsers(directory.FullName, isRecursion);
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                // -1 reports failure and 0 success, but only for errors raised at this level of
                // the recursion.
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Posts a fixed SOAP envelope to url and returns the raw response text; nothing is caught,
        /// so network errors and HTTP error statuses reach the caller as exceptions.
        /// </summary>
        public static string GetReturnedTextFromWebservice(string url)
        {
            // Create an HTTP web request
            HttpWebRequest httprequest = (HttpWebRequest)WebRequest.Create(url);
            httprequest.Method = "POST";
            httprequest.ContentType = "text/xml;charset=utf-8";

            // Create SOAP message
            string soapRequest = @"<?xml version=""1.0"" encoding=""utf-8""?>
                <soap:Envelope xmlns:soap=""http://schemas.xmlsoap.org/soap/envelope/"">
                    <soap:Body>
                        <GetData xmlns=""http://www.example.com/"">
                            <param1>value1</param1>
                            <param2>value2</param2>
                        </GetData>
                    </soap:Body>
                </soap:Envelope>";

            byte[] soapBytes = Encoding.UTF8.GetBytes(soapRequest);
            // ContentLength must be the UTF-8 byte count, not the character count, so the declared
            // length matches the bytes written.
            httprequest.ContentLength = soapBytes.Length;

            // Send the SOAP message
            using (Stream requestStream = httprequest.GetRequestStream())
            {
                // Disposing the request stream completes the body, which has to happen before
                // GetResponse is called.
                requestStream.Write(soapBytes, 0, soapBytes.Length);
            }

            // Read the SOAP response
            using (HttpWebResponse response = (HttpWebResponse)httprequest.GetResponse())
            {
                using (Stream responseStream = response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(responseStream, Encoding.UTF8))
                    {
                        string soapResponse = reader.ReadToEnd();
                        return soapResponse;
                    }
                }
            }
        }

        /// <summary>
        /// Sends a HEAD request so only headers are fetched. Only status 200 counts as present: a
        /// 404 or 500 makes GetResponse throw, which the catch turns into false, and any other 2xx
        /// status also gives false.
        /// </summary>
        public bool IsServerFileExist(string url)
        {
            try
            {
                WebRequest request = WebRequest.Create(url);
                request.Method = "HEAD";

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // 文件存在
                        return true;
                    }
                    else
                    {
                        // 文件不存在
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                // 发生异常，认为文件不存在
                return false;
            }
        }

        /// <summary>
        /// Returns the lowercase hexadecimal MD5 of the UTF-8 bytes of input; the 16 hash bytes
        /// become 32 characters.
        /// </summary>
        public static string CalculateMD5(string input)
        {
            // 创建 MD5 对象
            using (MD5 md5 = MD5.Create())
            {
                // 将输入字符串转换为字节数组
                byte[] inputBytes = Encoding.UTF8.GetBytes(input);

                // 计算输入字符串的哈希值
                byte[] hashBytes = md5.ComputeHash(inputBytes);

                // 将哈希值转换为十六进制字符串
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hashBytes.Length; i++)
                {
                    // The x2 format pads each byte to two digits, so 0x0A becomes 0a rather than
                    // a.
                    sb.Append(hashBytes[i].ToString("x2"));
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Deletes only zero-length files; directories are kept even if they end up empty.
        /// </summary>
        public static void DeleteEmptyFiles(string directoryPath)
        {
            try
            {
                DirectoryInfo directory = new DirectoryInfo(directoryPath);

                // Supprimer les fichiers dans le répertoire courant s'ils sont vides 
                foreach (FileInfo file in directory.GetFiles())
                {
                    if (file.Length == 0)
                    {
                        file.Delete();
                    }
                }

                // Vérifier le dossier et les subdossiers recurivement
                foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                {
                    // Each recursive call has its own try, so an unreadable subdirectory shows its
                    // error and the remaining siblings are still visited.
                    DeleteEmptyFiles(subDirectory.FullName);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Matches only in directoryPath itself, not its subdirectories, using GetFiles pattern
        /// syntax such as *.tmp; if one delete throws, the message is shown and the later files are
        /// left in place.
        /// </summary>
        public static void DeleteFilesWithWildCards(string directoryPath, string fileWildCards)
        {
            try
            {
                DirectoryInfo directory = new DirectoryInfo(directoryPath);
                FileInfo[] files = directory.GetFiles(fileWildCards);

                foreach (FileInfo file in files)
                {
                    file.Delete(); // 删除文件
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public static void AddWaterMarkToPDF(string fileName, string stringWaterMark)
        {
            // The reader is declared outside the try so the catch can close it and release the
            // source file.
            iTextSharp.text.pdf.PdfReader reader = null;
            try
            {
                string fileNameWithoutSuffix = Path.GetFileNameWithoutExtension(fileName);
                string suffix = Path.GetExtension(fileName);
                // The stamped copy is written beside the original: notes.pdf gives noteswithwm.pdf
                // in the same directory.
                string tempFileName = fileNameWithoutSuffix + "withwm" + suffix;

                string tempFilePath = Path.Combine(Path.GetDirectoryName(fileName), tempFileName);
                reader = new iTextSharp.text.pdf.PdfReader(fileName);
                using (iTextSharp.text.pdf.PdfStamper stamper = new iTextSharp.text.pdf.PdfStamper(reader, new FileStream(tempFilePath, FileMode.Create)))
                {
                    // iTextSharp numbers pages from 1, so the loop runs up to NumberOfPages
                    // inclusive.
                    for (int pageIndex = 1; pageIndex <= reader.NumberOfPages; pageIndex++)
                    {
                        // The rotation-aware size gives the centre of the page as displayed, so
                        // rotated pages still get the mark in the middle.
                        iTextSharp.text.Rectangle pageSize = reader.GetPageSizeWithRotation(pageIndex);
                        // Under-content is drawn beneath the existing page content, so text and
                        // images stay visible over the light grey mark.
                        iTextSharp.text.pdf.PdfContentByte content = stamper.GetUnderContent(pageIndex);

                        iTextSharp.text.Font font = new iTextSharp.text.Font(iTextSharp.text.Font.HELVETICA, 30f, iTextSharp.text.Font.BOLD, new iTextSharp.text.BaseColor(220, 220, 220));
                        iTextSharp.text.Phrase phrase = new iTextSharp.text.Phrase(stringWaterMark, font);

                        // The phrase is centred on the page midpoint and turned 45 degrees, giving
                        // a diagonal mark.
                        iTextSharp.text.pdf.ColumnText.ShowTextAligned(content, iTextSharp.text.Element.ALIGN_CENTER, phrase,
                            pageSize.Width / 2, pageSize.Height / 2, 45f);
                    }

                    stamper.Close();
                }

                // The reader keeps the source file open; it must be closed before the original can
                // be deleted and replaced.
                reader.Close();

                // Supprimer le fichier d'origine, puis renommer le fichier modifié.
                File.Delete(fileName);
                // Delete must come before Move because File.Move throws when the destination
                // already exists.
                File.Move(tempFilePath, fileName);
            }
            catch (Exception ex)
            {
                if (reader != null) reader.Close();
                MessageBox.Show(ex.ToString());
            }


        }

        /// <summary>
        /// Maps the NT major and minor version to a release name: 6.1 returns 7 and 5.1 returns XP.
        /// Non-NT platforms and unlisted pairs such as 6.4 return an empty string.
        /// </summary>
        public static string GetWindowsVersion()
        {
            OperatingSystem os = System.Environment.OSVersion;
            if (os.Platform == PlatformID.Win32NT)
            {
                Version version = os.Version;
                if (version.Major == 10) return "10";
                if (version.Major == 6)
                {
                    if (version.Minor == 3) return "8.1";
                    if (version.Minor == 2) return "8";
                    if (version.Minor == 1) return "7";
                    if (version.Minor == 0) return "Vista";
                }
                else if (version.Major == 5)
                {
                    if (version.Minor == 2) return "Server 2003";
                    if (version.Minor == 1) return "XP";
                    if (version.Minor == 0) return "2000";
                }
            }
            return "";
        }

        public class NetworkConnectionChecker
        {
            public static bool IsConnectedToInternet()
            {
                bool isConnected = false;

                foreach (System.Net.NetworkInformation.NetworkInterface netInterface in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                {
                    // && binds tighter than ||, so a wireless adapter qualifies whatever its
                    // status, while an Ethernet adapter must be Up; other adapter types are
                    // skipped.
                    if (netInterface.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211 ||
                        (netInterface.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet &&
                        netInterface.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up))
                    {
                        // Having a default gateway is taken as the sign of a route off the local
                        // network; no remote host is contacted.
                        if (netInterface.GetIPProperties().GatewayAddresses.Count > 0)
                        {
                            isConnected = true;
                            break;
                        }
                    }
                }

                return isConnected;
            }
        }

        /// <summary>
        /// The pattern removes every run of digits: Lesson12part3 becomes Lessonpart. In .NET, \d
        /// also matches non-ASCII Unicode digits.
        /// </summary>
        public static string RemoveNumbers(string input)
        {
            string pattern = @"\d+";
            return Regex.Replace(input, pattern, "");
        }

        /// <summary>
        /// Returns the body of a GET response read as UTF-8, or on any failure the exception
        /// message, so body and error text come back in the same string.
        /// </summary>
        public static string CreateGetHttpResponse(string url)
        {
            string response = string.Empty;
            try
            {
                // Create Http request
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(url);
                httpRequest.Method = "GET";

                // Get the response
                using (HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse())
                {
                    // Read the response
                    using (StreamReader reader = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8))
                    {
                        response = reader.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                response = ex.Message;
            }

            return response;
        }

        // Vérifier si la chaîne de caractères est en format JSON
        public static bool IsValidJson(string str)
        {
            // Null and empty input give false here; whitespace-only input is trimmed to empty and
            // then fails in JToken.Parse.
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }

            str = str.Trim();

            try
            {
                // JToken.Parse accepts any JSON token, so a bare number such as 42 counts as
                // valid, not just objects and arrays.
                JToken.Parse(str);
                return true;
            }
            catch (JsonReaderException)
            {
                return false;
            }
            catch (Exception)
            {
                // Any other exception from parsing is also reported as invalid rather than thrown.
                return false;
            }
        }
    }
}

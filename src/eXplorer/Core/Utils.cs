/*
 * Turns SNMP walk results from either of two SNMP libraries into the same text lines. It also
 * holds file and network helpers used around them: saving walk lines to a timestamped file,
 * uploading and downloading through a given WebClient, hashing a file and pruning logs and
 * folders. Both formatters write each variable as ".OID = TYPE: value", turning octet strings with
 * unusual characters into dash-separated hex and time ticks into days plus a clock time. Most
 * helpers catch and log their own exceptions and return false or empty results; GetHashFromFile
 * lets them through.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Lextm.SharpSnmpLib;
using SnmpSharpNet;

namespace eXplorer.Core
{
    public static class Utils
    {
        #region Snmp versions

        /// <summary>
        /// A null list gives an empty result. If one variable throws while being formatted, the
        /// loop stops there, the error is logged, and the lines built so far are returned.
        /// </summary>
        public static List<string> FormatSharpSnmpLibWalk(List<Variable> list)
        {
            List <string> output = new List<string>();
            string line = string.Empty;
            bool IsOctectHex = false;
            bool IsTimeTicks = false;
            try
            {
                list?.ForEach(
                    element =>
                    {
                        // The line and the flags are captured by the lambda and shared across
                        // elements, so they are reset for each one.
                        line = null;
                        IsOctectHex = false;
                        IsTimeTicks = false;
                        // The pattern matches when the value's text holds at least two characters
                        // outside the listed letters, digits, punctuation and accented letters.
                        // Such values are printed as hex instead of text.
                        if (element.Data.TypeCode == SnmpType.OctetString && new System.Text.RegularExpressions.Regex(@"[^a-zA-Z_0-9!""%&='éè\*/\(\)\[\]\{\}\\\+ò@çà°#ù\.,:;\s-_].*[^a-zA-Z_0-9!""%&='éè\*/\(\)\[\]\{\}\\\+ò@çà°#ù\.,:;\s-_]").IsMatch(element.Data.ToString()))
                        {
                            IsOctectHex = true;
                            var inputHex = ((Lextm.SharpSnmpLib.OctetString)element.Data).ToHexString();
                            string hexFormatted = string.Empty;
                            var length = inputHex.Length;
                            try
                            {
                                // Joins pairs of hex digits with dashes and adds no trailing dash,
                                // so "0A1BFF" becomes "0A-1B-FF".
                                for (int i = 0; i < length; i += 2)
                                {
                                    hexFormatted += inputHex.Substring(i, 2);
                                    if (i + 2 < length)
                                    {
                                        hexFormatted += "-";
                                    }
                                }
                                line = $"{element.Id} = OCTET STRING HEX: {hexFormatted}";
                            }
                            catch (Exception e)
                            {
                                Logger.Log($"Managed exception: {e.Message}");
                                // Clearing the flag sends the element to the plain format below.
                                IsOctectHex = false;
                            }
                        }
                        if (element.Data.TypeCode == SnmpType.TimeTicks)
                        {
                            IsTimeTicks = true;
                            TimeSpan ts = ((Lextm.SharpSnmpLib.TimeTicks)element.Data).ToTimeSpan();
                            // A DateTime built from the span's ticks keeps the time of day for HH.
                            // For example, 1 day, 2 h, 3 min and 4.5 s prints as "1 days,
                            // 02:03:04:50".
                            DateTime date = new DateTime(ts.Ticks);
                            line = $"{element.Id} = TimeTicks: {ts.Days} days, {date.ToString("HH:mm:ss:ff")}";
                        }
                        if (!IsOctectHex && !IsTimeTicks)
                        {
                            line = $"{element.Id} = {element.Data.TypeCode}: {element.Data}";
                        }
                        // The replacements run over the whole line, value text included, and give
                        // the spelled-out type names.
                        line = line.Replace("OctetString", "OCTET STRING").Replace("ObjectId", "OBJECT IDENTIFIER").Replace("IPAddress", "IpAddress");
                        output.Add("." + line);
                    }
                    );
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
            return output;
        }

        /// <summary>
        /// Gives the same line format as FormatSharpSnmpLibWalk for SnmpSharpNet bindings, picking
        /// the type by the name SnmpConstants returns.
        /// </summary>
        public static List<string> FormatSnmpSharpNetWalk(List<Vb> list)
        {
            List<string> output = new List<string>();
            string line = string.Empty;
            bool IsOctectHex = false;
            bool IsTimeTicks = false;

            try
            {
                list?.ForEach(
                    element =>
                    {
                        line = null;
                        IsOctectHex = false;
                        IsTimeTicks = false;
                        if (SnmpConstants.GetTypeName(element.Value.Type) == "OctetString" && new System.Text.RegularExpressions.Regex(@"[^a-zA-Z_0-9!""%&='éè\*/\(\)\[\]\{\}\\\+ò@çà°#ù\.,:;\s-_].*[^a-zA-Z_0-9!""%&='éè\*/\(\)\[\]\{\}\\\+ò@çà°#ù\.,:;\s-_]").IsMatch(element.Value.ToString()))
                        {
                            IsOctectHex = true;
                            var inputHex = ((SnmpSharpNet.OctetString)element.Value).ToHexString();
                            string hexFormatted = string.Empty;
                            var length = inputHex.Length;
                            try
                            {
                                for (int i = 0; i < length; i += 2)
                                {
                                    hexFormatted += inputHex.Substring(i, 2);
                                    if (i + 2 < length)
                                    {
                                        hexFormatted += "-";
                                    }
                                }
                                line = $"{element.Oid} = OCTET STRING HEX: {hexFormatted}";
                            }
                            catch (Exception e)
                            {
                                Logger.Log($"Managed exception: {e.Message}");
                                IsOctectHex = false;
                            }
                        }
                        if (SnmpConstants.GetTypeName(element.Value.Type) == "TimeTicks")
                        {
                            IsTimeTicks = true;
                            // Only whole seconds are kept, so the hundredths part of the printed
                            // time is always 00.
                            TimeSpan ts = new TimeSpan(0, 0, (int)(((SnmpSharpNet.TimeTicks)element.Value).Milliseconds / 1000));
                            DateTime date = new DateTime(ts.Ticks);
                            line = $"{element.Oid} = TimeTicks: {ts.Days} days, {date.ToString("HH:mm:ss:ff")}";
                        }
                        if (!IsOctectHex && !IsTimeTicks)
                        {
                            line = $"{element.Oid} = {SnmpConstants.GetTypeName(element.Value.Type)}: {element.Value.ToString()}";
                        }
                        line = line.Replace("OctetString", "OCTET STRING").Replace("ObjectId", "OBJECT IDENTIFIER").Replace("IPAddress", "IpAddress");
                        output.Add("." + line);
                    }
                    );
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
            return output;
        }
        #endregion

        #region Utils
        public static void SaveWalkFile(List<string> walkLines, string ip)
        {
            try
            {
                // An empty list writes no file. A null list throws, and the catch logs it.
                if (walkLines.Count == 0)
                {
                    return;
                }
                // The time uses underscores instead of colons so it can appear in a file name.
                string formattedDateForWalkFile = string.Format("{0:yyyy-MM-dd HH_mm_ss}", GetLocalDateTime(DateTime.Now));
                // The file name is the customer code, the IP and the timestamp joined by
                // underscores, with a .wlk extension. Two walks of one IP in the same second write
                // to the same file.
                System.IO.File.WriteAllLines(System.IO.Path.Combine(Constants.WalkFilesPath, Helpers.CustomerCode + "_" + ip + "_" + formattedDateForWalkFile + ".wlk"), walkLines);
            }
            catch (Exception e)
            {
                Logger.Log(string.Format("Error in SaveWalkFile. Exception : {0}", e.ToString()));
            }
        }

        public static DateTime GetLocalDateTime(DateTime targetDateTime)
        {
            int offsetHours;

            offsetHours = TimeZoneInfo.Local.BaseUtcOffset.Hours;
            if (offsetHours > 1)
            {
                offsetHours = offsetHours + 1;
                return targetDateTime.AddHours(-offsetHours);
            }
            else if (offsetHours < 1)
            {
                offsetHours = offsetHours - 1;
                return targetDateTime.AddHours(-offsetHours);
            }
            else
            {
                return targetDateTime;
            }
        }

        public static void DeleteFilesFromDirectory(string directoryPath)
        {
            try
            {
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(directoryPath);

                // Deletes only the files directly in the folder; subfolders are left alone. The
                // first failed delete stops the rest.
                foreach (System.IO.FileInfo file in di.GetFiles())
                {
                    file.Delete();
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
        }

        /// <summary>
        /// Returns true once the upload call completes, even when the reply is null. Returns false
        /// when the client is null or the upload throws, and responseMsg stays empty in those
        /// cases.
        /// </summary>
        public static bool SendPostFileWithWebClient(string filePath, string url, System.Net.WebClient client, out string responseMsg)
        {
            responseMsg = string.Empty;
            Uri validatedUri;
            Uri.TryCreate(url, UriKind.Absolute, out validatedUri);
            try
            {
                Logger.Log("Trying to send file/s...");
                if (client != null)
                {
                    // WebClient sends the file as a multipart form POST.
                    Byte[] response = client.UploadFile(url, "POST", filePath);

                    if (response != null)
                    {
                        // The reply is decoded as ASCII, while Post in ApiClient uses UTF-8.
                        responseMsg = Encoding.ASCII.GetString(response);
                    }
                    else
                    {
                        Logger.Log("Response is null!");
                    }
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.Log((e.InnerException ?? e).Message);
                return false;
            }
            finally
            {
                // The client is disposed on every path, so callers must not use it again.
                client?.Dispose();
            }
        }

        public static bool DownloadUpdatesFromPortal(string url, string downloadComponent, out string localZipPath, System.Net.WebClient client)
        {
            bool result = false;
            try
            {
                // Always the same file name in UpdateAgentPath, so each download overwrites the
                // last one.
                localZipPath = System.IO.Path.Combine(Constants.UpdateAgentPath, "MonoBundle.zip");

                client.DownloadFile(new Uri(url),localZipPath);

                result = true;
            }
            catch (Exception e)
            {
                // The out value must be set on every path; the empty string tells the caller that
                // no file was downloaded.
                localZipPath = "";
                Logger.Log("Error in DownloadUpdatesFromPortal. Exception: " + e.ToString());
            }
            return result;
        }

        public static string GetHashFromFile(string fileName)
        {
            // Reads through a 1,200,000-byte buffer. A file that is missing or locked throws to
            // the caller.
            using (var bs = new System.IO.BufferedStream(System.IO.File.OpenRead(fileName), 1200000))
            {
                System.Security.Cryptography.SHA256Managed sha256 = new System.Security.Cryptography.SHA256Managed();
                byte[] hash = sha256.ComputeHash(bs);
                // Gives uppercase hex with no separators, 64 characters long for SHA-256.
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }

        public static void CheckAndDeleteOlderLogFiles()
        {
            try
            {
                string[] fileList = System.IO.Directory.GetFiles(Constants.LogPath);
                foreach (var item in fileList)
                {
                    System.IO.FileInfo fInfo = new System.IO.FileInfo(item);
                    // Deletes logs last accessed more than 15 days before now. Any error stops the
                    // loop silently, with nothing logged.
                    if (fInfo.LastAccessTime < DateTime.Now.AddDays(-15))
                        fInfo.Delete();
                }
            }
            catch { }
        }


        #endregion
    }
}

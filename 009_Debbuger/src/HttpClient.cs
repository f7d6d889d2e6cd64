/*
 * Builds and sends JSON requests over HTTP. PrepareRequest base64-encodes the payload and the
 * control list and wraps them with id, event and form in a RequestJson object serialized by
 * Newtonsoft.Json. SendGetData posts that text to url_str plus a fixed suffix with Basic
 * authentication built from HTTPLogin and HTTPPassword, so those three static fields must be set
 * first. The GET overloads fetch text by query string. Failures come back as text rather than
 * exceptions, except in the two-argument GET.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using Newtonsoft.Json;


namespace Debbuger
{
    class HttpClient
    {
        internal static string HTTPLogin;
        internal static string  HTTPPassword;

        internal static string url_str;
        private const string url_suffix = @"/hs/ServiceAllegro/update";
        public static string Sotrudnik = @"0001";

		/// <summary>
		/// Функция отпрвки сообщения 
		/// </summary>
		/// <param name="TextToSend"> Исходный объект с отправляемыми данными в формате json</param>
		/// <returns>Bool true - если всё прошло удачно, false - "была ошибка". В TextToSend - содержится ответ</returns>
		internal static bool SendGetData(ref string TextToSend)
        {
            // These ServicePointManager settings are process-wide, so they also apply to every
            // later request in the process, and TLS 1.2 is forced.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            HttpWebRequest httpWebRequest = null;

            try
            {
                // A malformed or null url_str fails here, and the exception text is returned in
                // TextToSend.
                httpWebRequest = (HttpWebRequest)WebRequest.Create(url_str + url_suffix);
            }
            catch (Exception e)
            {
                TextToSend = e.ToString();
                return false;
            }

            httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
            httpWebRequest.Method = "POST";
            // The timeout is in milliseconds, which is 100 seconds.
            httpWebRequest.Timeout = 100000;
            httpWebRequest.ContentType = "application/json;charset=UTF-8";
            httpWebRequest.Accept = "application/json";
            // The header value is base64 of "login:password" in UTF-8; for example, "a:b" gives
            // "Basic YTpi".
            string authHeader = "Basic " + EncodeBase64(HTTPLogin + ":" + HTTPPassword);
            httpWebRequest.Headers.Add("Authorization", authHeader);
            httpWebRequest.UseDefaultCredentials = true;

            Encoding sentCodeEncoding = Encoding.UTF8;
            byte[] bt = sentCodeEncoding.GetBytes(TextToSend);

            try
            {
                // StreamWriter writes UTF-8 without a byte order mark by default, which matches
                // the charset declared in ContentType.
                using (StreamWriter streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    streamWriter.Write(TextToSend);
                    streamWriter.Flush();
                    streamWriter.Close();
                }
            }
            catch (Exception e)
            {
                TextToSend = e.ToString();
                return false;
            }

            HttpWebResponse httpWebResponse;

            try
            {
               // For non-success HTTP statuses, GetResponse throws a WebException, so error bodies
               // are read in the catch below.
               httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
            }
            catch (WebException ex)
            {
                httpWebResponse = ex.Response as HttpWebResponse;
                string text = "";
                if (httpWebResponse != null)
                    using (StreamReader stream = new StreamReader(httpWebResponse.GetResponseStream()))
                        text = stream.ReadToEnd();
                TextToSend = text;
                // If the server sent no body, or there was no response at all, the exception
                // message is used so that TextToSend is never left empty.
                if (TextToSend == "")
                    TextToSend = ex.Message;
                return false;
            }
            catch (Exception e)
            {
                TextToSend = e.Message;
                return false;
            }

            string status = httpWebResponse.StatusCode.ToString();
            StreamReader streamWebResponse = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.UTF8);
            int Count = 256;
            Char[] read = new Char[Count];
            // The body is read in chunks of 256 characters and appended until Read returns 0.
            int count = streamWebResponse.Read(read, 0, Count);
            string result_text = string.Empty;
            while (count > 0)
            {
                String str = new String(read, 0, count);
                result_text = result_text + str;
                count = streamWebResponse.Read(read, 0, Count);
            }
            streamWebResponse.Close();
            httpWebResponse.Close();

            TextToSend = result_text;
            // The status name "OK" means HTTP 200 only, so another success code such as 201
            // returns false even though its body is still placed in TextToSend.
            if (status == "OK")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Выполняет GET-запрос
        /// </summary>
        /// <returns>string</returns>
        internal static string GET(string Url, string Data)
        {
            // "?" is always appended, even when Data is empty. Network and HTTP errors are not
            // caught and reach the caller as exceptions.
            System.IO.StreamReader sr = new System.IO.StreamReader(System.Net.WebRequest.Create(Url + "?" + Data).GetResponse().GetResponseStream());
            string text = sr.ReadToEnd();
            sr.Close();
            return text;
        }

        internal static string GET(string Url, string Data, string token)
        {
            // The "?" separator is added only for non-empty Data, so an empty string requests Url
            // unchanged.
            if (Data != string.Empty)
            {
                Data = "?" + Data;
            }
            

            System.Net.WebRequest req = System.Net.WebRequest.Create(Url + Data);

            req.ContentType = "application/json;charset=UTF-8";
            req.Headers.Add("Authorization", "Bearer " + token);

            System.Net.WebResponse resp;
            try 
            {
                resp = req.GetResponse();
            }
            catch (System.Net.WebException ex)
            {
                resp = ex.Response;
                string text = "";
                if (resp != null)
                    using (StreamReader stream = new StreamReader(resp.GetResponseStream()))
                        text = stream.ReadToEnd();
                System.Net.WebExceptionStatus status = ex.Status;
                // Errors come back as ordinary strings, such as a status name plus the message
                // plus any body, so callers cannot tell them from a successful body by type alone.
                return status.ToString() + " " + ex.Message + text;
                
            }
            catch (Exception e)
            {
                return e.Message;
            }
            
                System.IO.StreamReader sr = new System.IO.StreamReader(resp.GetResponseStream());
                string text2 = sr.ReadToEnd();
                sr.Close();
            
            return text2;
            
        }

        internal static string DecodeFromUtf8(string _string)
        {
            // The string's bytes in the system default code page are reinterpreted as UTF-8, which
            // repairs text whose UTF-8 bytes were decoded with that code page.
            byte[] _bytes = Encoding.Default.GetBytes(_string);
            return Encoding.UTF8.GetString(_bytes);
        }

        public static string EncodeBase64(string text)
        {
            if (text == null) return null;
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string DecodeBase64(string encodedText)
        {
            if (encodedText == null) return null;
            return Encoding.UTF8.GetString(Convert.FromBase64String(encodedText));
        }

        public static string PrepareRequest(string id, string _event, string form, string data, string[] arrcontrols)
        {
            string arrcontrol_base64;

            arrcontrols = PrepareForJsonArr(arrcontrols);
            if (arrcontrols != null)
            {
                // The trimmed list is serialized as a JSON array and then base64-encoded.
                arrcontrol_base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(PrepareForJsonArr(arrcontrols))));
            }
            else
            {
                // A null list still yields an empty array, "[]", whose base64 is "W10=".
                arrcontrol_base64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(PrepareForJsonArr(new string[] { }))));
            }

            // Data must not be null, because Length is read here. Empty data stays empty.
            if (data.Length != 0)
            {
                data = Convert.ToBase64String(Encoding.UTF8.GetBytes(data));
            }

            return JsonConvert.SerializeObject(new RequestJson
            {
                id = id,
                Event = _event,
                form = Encoding.GetEncoding(1251).GetString(Encoding.Default.GetBytes(form)),
                data = data,
                arrcontrols = arrcontrol_base64
            });



        }

        /// <summary>
        /// Returns the elements before the first null; for example, {"a","b",null,"c"} gives
        /// {"a","b"}. A null array is returned as null.
        /// </summary>
        internal static string[] PrepareForJsonArr(string[] arr)
        {
            if (arr == null)
                return arr;
            int ted_lengh = 0;
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == null)
                    break;
                ted_lengh += 1;
            }
            string[] res_arr = new string[ted_lengh];
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == null)
                    break;
                res_arr[i] = arr[i];
            }
            return res_arr;
        }

        

    }

    /// <summary>
    /// Newtonsoft.Json uses these property names as the JSON keys exactly as written, so the keys
    /// are "id", "Event", "form", "data" and "arrcontrols".
    /// </summary>
    class RequestJson
    {
        public string id
        {
            get;
            set;
        }

        public string Event
        {
            get;
            set;
        }

        public string form
        {
            get;
            set;
        }

        public string data
        {
            get;
            set;
        }

        public string arrcontrols
        {
            get;
            set;
        }
    }

}

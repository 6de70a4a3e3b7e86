/*
 * Client for the contractor HTTP API: each public method packs its arguments, plus the stored key
 * for every call except register and login, into form fields, POSTs them to BASE_URI plus an
 * endpoint path and turns the JSON reply into a result. Text calls go through CallApi, which
 * builds a new HttpClient per call with a 15-second timeout and returns null on any failure; file
 * uploads go through UploadFilesAsync as multipart content. A key must be set by TryLogin, the
 * ApiKey setter or ImportKey before any keyed call. Failed requests come back as an Error
 * response, an empty array, false or null.
 */
using DataLib.Extensions;
using DataLib.Models;
using DataLib.Responses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace DataLib.Services
{
    public class ApiService
    {
        /// <summary>
        /// Backing field read, directly or through ApiKey, by every keyed call; ImportKey writes it
        /// directly and so bypasses the setter and OnSaveKey.
        /// </summary>
        ApiKey apiKey;
        /// <summary>
        /// Read once when the type initializes; JALNORIO_API overrides the default. Paths are
        /// appended by plain concatenation, so the value must end with a slash, e.g. the default
        /// plus "contractor/account/login".
        /// </summary>
        static readonly string BASE_URI = Environment.GetEnvironmentVariable("JALNORIO_API") ?? "https://jalnorio.example/api/";
        /// <summary>
        /// Form field name under which every keyed request sends the key.
        /// </summary>
        public const string APIKEY_KEY = "apikey";
        public ApiKey ApiKey
        {
            get
            {
                return apiKey;
            }
            set
            {
                apiKey = value;
                // Only a non-null key reaches ExtractKey, so setting the key to null raises no
                // OnSaveKey.
                if (value != null) ExtractKey();
            }
        }

        /// <summary>
        /// OnSaveKey( key )
        /// key -> JSON
        /// </summary>
        public event Action<string> OnSaveKey;

        public ApiService()
        {
        }

        /// <summary>
        /// Načte stav daného listu.
        /// </summary>
        /// <param name="requestId">Id listu(zakázky)</param>
        /// <returns>StateResponse</returns>
        public async Task<StateResponse> GetListStateAsync(int requestId)
        {
            // apiKey.Key is read before the try block, so the key must already be set here.
            var values = new NameValueCollection()
            {
                { "id", requestId.ToString() },
                { APIKEY_KEY, apiKey.Key }
            };

            try
            {
                // When CallApi returns null, JsonConvert throws on the null text; the catch turns
                // that into an Error response carrying the exception message.
                return await CallApi<StateResponse>("contractor/requests/getstate", values);
            }
            catch (Exception e)
            {
                return new StateResponse() { Error = true, Status = e.Message };
            }

        }
        public async Task<CouponsResponse> GetCoupons()
        {
            // The ids field is always sent as an empty string.
            var values = new NameValueCollection()
            {
                { APIKEY_KEY, apiKey.Key },
                { "ids", ""}
               
            };


            try
            {
                string responseString = await CallApi("contractor/requests/getcoupons", values);

                
                return JsonConvert.DeserializeObject<CouponsResponse>(responseString);
            }
            catch (Exception e)
            {
                return new CouponsResponse() { Error = true, Status = e.Message };
            }
        }

        public async Task<SMSResponse> GetSMSTemplates()
        {
            var values = new NameValueCollection()
            {
                { APIKEY_KEY, apiKey.Key }
            };
            // This await sits outside the try, but CallApi catches its own errors and returns
            // null; deserializing that null throws inside the try and gives an Error response.
            string responseString = await CallApi("contractor/requests/getsmstmpl", values);
            try
            {
                return JsonConvert.DeserializeObject<SMSResponse>(responseString);
            }
            catch(Exception e)
            {
                return new SMSResponse() { Error = true, Status = e.Message };
            }
            
        }

        public async Task<BoolResponse> SetStateAsync(int id, ListState state)
        {
            // The state goes as its enum number, e.g. STATE_COMPLETED is sent as "4".
            var values = new NameValueCollection()
            {
                { "id", id.ToString() },
                { "state", ((int)state).ToString() },
                { APIKEY_KEY, apiKey.Key }
            };

            try
            {
                return await CallApi<BoolResponse>("contractor/requests/setstate", values);
            }
            catch (Exception e)
            {
                return new BoolResponse() { Error = true, Status = e.Message };
            }
        }

        /// <summary>
        /// Sends sms message to the recipient.
        /// </summary>
        /// <param name="listId">List id</param>
        /// <param name="messageId">Template id</param>
        /// <returns></returns>
        public async Task<CompleteResponse> SendMessageAsync(int listId, int messageId)
        {

            // The list id goes as id and the template id as sms.
            var values = new NameValueCollection()
            {
                { APIKEY_KEY, apiKey.Key },
                { "id", listId.ToString() },
                { "sms", messageId.ToString() }
            };

            try
            {
                return await CallApi<CompleteResponse>("contractor/requests/notifycustomer", values);
            }
            catch (Exception e)
            {
                return new CompleteResponse() { Error = true, Status = e.Message };
            }
        }

        /// <summary>
        /// Registruje účet s daným emailem a heslem
        /// </summary>
        /// <param name="email"></param>
        /// <param name="password"></param>
        /// <returns>RegisterResponse</returns>
        public async Task<RegisterResponse> RegisterAsync(string email, string password)
        {
            // Only the credentials are sent; this call carries no API key.
            var values = new NameValueCollection()
            {
                { "email", email },
                { "password", password }
            };

            string responseString = await CallApi($"contractor/account/register", values);
            try
            {
                return JsonConvert.DeserializeObject<RegisterResponse>(responseString);
            }
            catch (Exception e)
            {
                // CreateFromError puts the message in both Status and Result.Error.
                return RegisterResponse.CreateFromError(e.Message);
            }
        }


        /// <summary>
        /// Complete current request
        /// </summary>
        /// <param name="id"></param>
        /// <param name="totalPrice"></param>
        /// <param name="pin"></param>
        /// <returns></returns>
        public async Task<CompleteResponse> CompleteRequestAsync(int id, double totalPrice, string pin, ItemPriceInfo[] prices = null)
        {
            // Serializes the prices and hands them to the string overload; a null array becomes
            // the JSON text "null", which is sent as productPrices.
            return await CompleteRequestAsync(id, totalPrice, pin, JsonConvert.SerializeObject(prices));
        }

        /// <summary>
        /// Uzavře zakázku.
        /// </summary>
        /// <param name="id">boid uzavírané zakázky</param>
        /// <param name="totalPrice">finální cena(ruční zadaná)</param>
        /// <param name="pin">pin zákzníka pro ověření transakce</param>
        /// <param name="pricesJson">json z ceny a jednotlivých položek</param>
        /// <returns></returns>
        public async Task<CompleteResponse> CompleteRequestAsync(int id, double totalPrice, string pin, string pricesJson = null)
        {
            // The price goes with a decimal point whatever the phone's culture, e.g. 123.5 as "123.5".
            NameValueCollection values = new NameValueCollection()
            {
                { "id", id.ToString() },
                { "price", totalPrice.ToString(CultureInfo.InvariantCulture) },
                { "pin", pin },
                { APIKEY_KEY, apiKey.Key },
                { "productPrices", pricesJson}
            };


            try
            {
                // Here CallApi is inside the try, so a null reply lands in the catch as an Error
                // response.
                string responseString = await CallApi($"contractor/requests/complete", values);


                return JsonConvert.DeserializeObject<CompleteResponse>(responseString);
            }
            catch (Exception e)
            {
                return new CompleteResponse() { Error = true, Status = e.Message };
            }
        }






        /// <summary>
        /// Importuje klíč z JSON typu ApiKey
        /// </summary>
        /// <param name="json">ApiKey</param>
        /// <returns></returns>
        public bool ImportKey(string json)
        {
            // Replaces the key only when the JSON parses; invalid JSON returns false and keeps the
            // old key. The text "null" parses to a null key and still returns true. OnSaveKey is
            // never raised here.
            try
            {
                apiKey = JsonConvert.DeserializeObject<ApiKey>(json);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Je daný klíč platný
        /// </summary>
        /// <returns></returns>
        public async Task<bool> IsKeyValid()
        {
            // Any failure, such as no reply or unreadable JSON, returns false, the same as an
            // invalid key.
            NameValueCollection values = new NameValueCollection()
            {
                { APIKEY_KEY, ApiKey.Key },
            };

            string responseString = await CallApi($"contractor/account/iskeyvalid", values);
            try
            {
                var resp = JsonConvert.DeserializeObject<ValidKeyResponse>(responseString);
                return resp.IsValid;
            }
            catch
            {
                return false;
            }
        }

        
        /// <summary>
        /// Načte zakázky, které jsou již doručeny
        /// </summary>
        /// <returns></returns>
        public async Task<SList[]> GetCompletedRequests()
        {
            // Status must be exactly "success"; any other status or an unreadable reply gives an
            // empty array, not null.
            NameValueCollection values = new NameValueCollection()
            {
                { APIKEY_KEY, ApiKey.Key },
            };

            string responseString = await CallApi($"contractor/requests/getcompleted", values);
            try
            {
                RequestsResponse resp = JsonConvert.DeserializeObject<RequestsResponse>(responseString);

                if (resp.Status != "success")
                {
                    return new SList[0];
                }

                // A "success" reply without a data field leaves Requests null, and null is
                // returned.
                return resp.Requests;
            }
            catch (Exception)
            {
                return new SList[0];
            }


        }

 

        /// <summary>
        /// Získa zakázky vybrané pro daného zhotovitele
        /// </summary>
        /// <returns></returns>
        public async Task<SList[]> GetContractorRequests()
        {
            // Same status check and empty-array fallback as GetCompletedRequests, sent to the
            // gettaken endpoint.
            NameValueCollection values = new NameValueCollection()
            {
                { APIKEY_KEY, ApiKey.Key },
            };

            string responseString = await CallApi($"contractor/requests/gettaken", values);
            try
            {
                RequestsResponse resp = JsonConvert.DeserializeObject<RequestsResponse>(responseString);

                if (resp.Status != "success")
                {
                    return new SList[0];
                }

                return resp.Requests;
            }
            catch (Exception)
            {
                return new SList[0];
            }
        }

        /// <summary>
        /// Vybere daný seznam
        /// </summary>
        /// <param name="id">Id seznamu</param>
        /// <returns></returns>
        public async Task<bool> TakeRequest(int id)
        {
            // Returns true only when the status is "success" and data is true; any other status or
            // an unreadable reply gives false.
            NameValueCollection values = new NameValueCollection()
            {
                { APIKEY_KEY, ApiKey.Key },
                { "requestId", id.ToString() }
            };

            string responseString = await CallApi($"contractor/requests/take", values);
            try
            {
                TakeResponse resp = JsonConvert.DeserializeObject<TakeResponse>(responseString);

                if (resp.Status != "success")
                {
                    return false;
                }

                return resp.Taken;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Získá zakázky, které jsou blíže od danné vzdáledenosti od bodu 
        /// </summary>
        /// <param name="lat"></param>
        /// <param name="lon"></param>
        /// <param name="maxDistanceMeters"></param>
        /// <returns></returns>
        public async Task<SList[]> GetRequestsInDistance(double lat, double lon, double maxDistanceMeters)
        {
            // lat, lon and the distance in meters go with a decimal point, like price in
            // CompleteRequestAsync.
            NameValueCollection values = new NameValueCollection()
            {
                { APIKEY_KEY, ApiKey.Key },
                { "lat", lat.ToString(CultureInfo.InvariantCulture) },
                { "lon", lon.ToString(CultureInfo.InvariantCulture) },
                { "distance",  maxDistanceMeters.ToString(CultureInfo.InvariantCulture) }
            };
            string responseString = await CallApi($"contractor/requests/listindistance", values);
            try
            {
                // Same status check and empty-array fallback as the other list calls.
                RequestsResponse resp = JsonConvert.DeserializeObject<RequestsResponse>(responseString);

                if (resp.Status != "success")
                {
                    return new SList[0];
                }

                return resp.Requests;
            }
            catch (Exception)
            {
                return new SList[0];
            }
        }

        /// <summary>
        /// Získa oponzivané zakázky z databáze
        /// </summary>
        /// <returns></returns>
        public async Task<SList[]> GetRequests()
        {
            // Lists requests with the same status check and empty-array fallback as the other list
            // calls, sending only the key.
            NameValueCollection values = new NameValueCollection()
            {
                { APIKEY_KEY, ApiKey.Key },
            };
            string responseString = await CallApi($"contractor/requests/list", values);
            try
            {
                RequestsResponse resp = JsonConvert.DeserializeObject<RequestsResponse>(responseString);

                if (resp.Status != "success")
                {
                    return new SList[0];
                }

                return resp.Requests;
            }
            catch
            {
                return new SList[0];
            }
        }

        /// <summary>
        /// Zkusí získat APIKEY
        /// </summary>
        /// <param name="email">Email zhotovitele</param>
        /// <param name="password">Heslo</param>
        /// <returns>Úspěch</returns>
        public async Task<bool> TryLogin(string email, string password)
        {
            NameValueCollection values = new NameValueCollection()
            {
                { "email", email },
                { "password", password },
            };

            string responseString = await CallApi($"contractor/account/login", values);
            try
            {
                LoginResponse resp = JsonConvert.DeserializeObject<LoginResponse>(responseString);

                // A null reply makes the deserialize throw and ends in the catch; a parsed reply
                // without status "success" returns false and keeps the previous key.
                if (resp.Status != "success")
                {
                    return false;
                }

                // Goes through the ApiKey setter, so OnSaveKey fires with the new key as JSON
                // whenever the key is not null.
                ApiKey = resp.Key;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Získe profilová data
        /// </summary>
        /// <returns></returns>
        public async Task<ProfileResponse> GetProfileDataAsync()
        {
            var values = new NameValueCollection()
            {
                { APIKEY_KEY, apiKey.Key },
            };
            string responseString = await CallApi("contractor/account/getprofile", values);
            try
            {
                var resp = JsonConvert.DeserializeObject<ProfileResponse>(responseString);

                // On a server-side error a new response keeps only the status text, so callers see
                // no partial profile.
                if (resp.Error)
                {
                    return new ProfileResponse() { Error = true, Status = resp.Status };
                }
                return resp;
            }
            catch (Exception e)
            {
                return new ProfileResponse() { Error = true, Status = e.Message };
            }
        }

        /// <summary>
        /// Odesílá podpůrný požadavek na techniskou podporu daného odejmu
        /// </summary>
        /// <param name="text">Obsah zprávy</param>
        /// <returns>Response</returns>
        public async Task<BoolResponse> SendSupportMessage(string text, string filePath)
        {
            // filePath may be null; UploadFilesAsync skips null paths, and the message then goes
            // without an attachment.
            NameValueCollection values = new NameValueCollection()
            {
                { APIKEY_KEY, apiKey.Key },
                { "text", text},
            };
            try
            {
                // UploadFilesAsync returns null instead of throwing when the upload fails, so this
                // method can return null as well.
                return await UploadFilesAsync<BoolResponse>("contractor/account/addsupportmessage", values, filePath);

            }
            catch (Exception e)
            {
                return new BoolResponse() { Error = true, Status = e.Message };
            }
        }

        /// <summary>
        /// Each path in files becomes one files[] part of a single request, next to the id and the
        /// key.
        /// </summary>
        public async Task<FileUploadResponse> UploadPhotos(int id, params string[] files)
        {
            NameValueCollection values = new NameValueCollection()
            {
                { "id", id.ToString() },
                { APIKEY_KEY, apiKey.Key },
            };
            try
            {
                return await UploadFilesAsync<FileUploadResponse>("contractor/requests/uploadphotos", values, files);
                
            }
            catch (Exception e)
            {
                return new FileUploadResponse() { Error = true, Status = e.Message };
            }
        }

        /// <summary>
        /// Builds a multipart form: each value goes as a UTF-8 text part named by its key, then
        /// each non-null file goes as a files[] part typed image/jpeg whatever its real type.
        /// Unlike CallApi, no timeout is set, so the HttpClient default applies.
        /// </summary>
        private async Task<T> UploadFilesAsync<T>(string path, NameValueCollection values, params string[] files) where T : class
        {

            var client = new HttpClient();
            try
            {
                using (var form = new MultipartFormDataContent())
                {
                    foreach (string key in values.AllKeys)
                    {
                        form.Add(new StringContent(values[key], Encoding.UTF8), key);
                    }

                    foreach (var file in files)
                    {
                        if (file == null) continue;
                        // A missing or unreadable file throws here and the method returns null.
                        // The stream passes to StreamContent, and disposing the form at the end of
                        // the using disposes the parts and their streams.
                        var stream = new FileStream(file, FileMode.Open, FileAccess.Read);

                        // Only the file name, without its directory, goes into the header.
                        string name = new FileInfo(file).Name;

                        var content = new StreamContent(stream);
                        // Name and FileName carry explicit quotes, e.g. photo.jpg goes out as
                        // filename="photo.jpg".
                        content.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data")
                        {
                            Name = "\"files[]\"",
                            FileName = "\"" + name + "\""
                        };
                        content.Headers.ContentType = new MediaTypeHeaderValue("image/jpeg");
                        form.Add(content);
                    }

                    var response = await client.PostAsync(BASE_URI + path, form);
                    // The body is parsed whatever the HTTP status; a non-JSON body, like any
                    // earlier exception, makes the catch return null.
                    return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // Runs on every path, also after the return inside the using, so the client is
                // always disposed.
                if (client != null) client?.Dispose();
            }


        }

        /// <summary>
        /// Načte historii účtu.
        /// </summary>
        /// <returns></returns>
        public async Task<TransactionResponse> GetTransactionsAsync()
        {
            var values = new NameValueCollection()
            {
                { APIKEY_KEY, apiKey.Key },
            };
            // Same pattern as GetSMSTemplates: a null reply makes the deserialize throw inside the
            // try and gives an Error response.
            string responseString = await CallApi("contractor/account/gettransactions", values);
            try
            {
                return JsonConvert.DeserializeObject<TransactionResponse>(responseString);
            }
            catch (Exception e)
            {
                return new TransactionResponse() { Error = true, Status = e.Message };
            }
        }

        /// <summary>
        /// Serializes the current key and hands the JSON to OnSaveKey subscribers; with none
        /// subscribed nothing happens, and any exception from serializing or from a handler is
        /// swallowed.
        /// </summary>
        private void ExtractKey()
        {
            if (ApiKey == null) return;
            try
            {
                string json = JsonConvert.SerializeObject(ApiKey);
                OnSaveKey?.Invoke(json);
            }
            catch
            {
                //ignoruj
            }
        }

        /// <summary>
        /// Typed wrapper: when the call fails, the null text makes DeserializeObject throw, so each
        /// caller of this wrapper puts it inside a try.
        /// </summary>
        private async Task<T> CallApi<T>(string path, NameValueCollection values)
        {
            return JsonConvert.DeserializeObject<T>(await CallApi(path, values));
        }

        /// <summary>
        /// Creates and disposes its own HttpClient for each call. BaseAddress is set, but the
        /// request passes the absolute BASE_URI + path, so that full address is what gets used.
        /// </summary>
        private async Task<string> CallApi(string path, NameValueCollection values)
        {
            HttpClient httpClient = null;
            try
            {
                httpClient = new HttpClient();
                // A request slower than 15 seconds is cancelled and, like any other exception,
                // makes this method return null.
                httpClient.Timeout = TimeSpan.FromSeconds(15);
                httpClient.BaseAddress = new Uri(BASE_URI);
                // The values are turned by AsKeyValues into pairs for a URL-encoded form body.
                HttpContent content = new FormUrlEncodedContent(values.AsKeyValues());
                var response = await httpClient.PostAsync(BASE_URI + path, content);
                // The body is returned whatever the HTTP status, so an error page reaches the
                // caller's JSON parsing.
                return await response.Content.ReadAsStringAsync();
            }
            catch (Exception)
            {

                return null;
            }
            finally
            {
                if (httpClient != null) httpClient?.Dispose();
            }
        }

        /// <summary>
        /// Enum pro staty zakázek
        /// </summary>
        public enum ListState
        {
            //Vytvořena zákazníkem
            STATE_CREATED = 1,
            //Čeká na platbu
            STATE_PENDING = 2,
            //Ceká na vyzvednutí
            STATE_PAID = 3,
            //Je doručena
            STATE_COMPLETED = 4,
            //Je zrušena
            STATE_CANCELLED = 5,
            //Čeká na vrácení
            STATE_BEFORERETURN = 6,
        }
    }
}

// Stand-in for the cloud server: an HttpListener on this machine that answers every account and
// cloud resource api from its data files and what it has stored. Not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Sytazo.SEP.Foundation;
using Sytazo.SEP.Foundation.Account;
using Sytazo.SEP.Foundation.CloudResource;
using Sytazo.SEP.Foundation.Utilities;

namespace CloudServer
{
    public class Server
    {
        private const string Prefix = "/iclass/ws/";
        private readonly HttpListener _listener = new HttpListener();
        private readonly List<User> _users;
        private readonly List<Stage> _stages;
        private readonly List<ChapterTree> _chapters;
        private readonly List<TeachingProcessItem> _teachingProcess;
        private readonly string _storageFolder;
        private readonly Dictionary<string, User> _tokens = new Dictionary<string, User>();
        private readonly List<StoredResource> _resources = new List<StoredResource>();

        public Server(string dataFolder, int port)
        {
            _users = Load<List<User>>(dataFolder, "users.json");
            _stages = Load<List<Stage>>(dataFolder, "metadata.json");
            _chapters = Load<List<ChapterTree>>(dataFolder, "chapters.json");
            _teachingProcess = Load<List<TeachingProcessItem>>(dataFolder, "teachingprocess.json");
            _storageFolder = Path.Combine(Path.GetTempPath(), "CloudServer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_storageFolder);
            Address = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(Address + Prefix);
        }

        /// <summary>
        /// The web address that clients point at.
        /// </summary>
        public string Address { get; private set; }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = _listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    ThreadPool.QueueUserWorkItem(state => Handle(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private static T Load<T>(string folder, string name)
        {
            using (var file = File.OpenRead(Path.Combine(folder, name)))
            {
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(file);
            }
        }

        private static T Read<T>(byte[] json)
        {
            return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(new MemoryStream(json));
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                var api = context.Request.Url.AbsolutePath.Substring(Prefix.Length);
                byte[] body;
                using (var ms = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(ms);
                    body = ms.ToArray();
                }
                Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath);
                if (api == "user/authen")
                {
                    Write(context, Login(Read<LoginReqeust>(body)));
                    return;
                }
                IList<KeyValuePair<string, byte[]>> parts = null;
                var json = body;
                if ((context.Request.ContentType ?? string.Empty).StartsWith("multipart/form-data"))
                {
                    parts = ReadMultipart(body, context.Request.ContentType.Split(new[] { "boundary=" }, StringSplitOptions.None)[1]);
                    json = parts.First(part => part.Key.Contains("name=\"data\"")).Value;
                }
                if (api == "sep/resource/download")
                {
                    // A download request carries no token (it is no ISignatureRequest): its id is enough.
                    Download(context, Read<DownloadResourceRequest>(json));
                    return;
                }
                User user;
                if (!TryGetUser(Read<BasicPostRequest>(json), out user))
                {
                    Write(context, new BasicResponse { StatusCode = (ResponseCode)401, ErrorMessage = "unknown token" });
                    return;
                }
                switch (api)
                {
                    case "sep/category":
                        Write(context, Metadata(Read<GetMetadataRequest>(json)));
                        break;
                    case "sep/tree":
                        var request = Read<GetResourceChapterRequest>(json);
                        var tree = _chapters.FirstOrDefault(c => c.Stage == request.Stage && c.Grade == request.Grade && c.Subject == request.Subject && c.Version == request.Version)
                                   ?? new ChapterTree { Nodes = new List<Node>() };
                        Write(context, new ChapterAnswer { StatusCode = ResponseCode.OK, Tree = new ChapterTreeAnswer { Nodes = tree } });
                        break;
                    case "sep/findTeachingProcess":
                        Write(context, new GetTeachingProcessResponse { StatusCode = ResponseCode.OK, Items = _teachingProcess });
                        break;
                    case "sep/resource/list":
                        Write(context, List(Read<GetResourcesRequest>(json), user));
                        break;
                    case "sep/resource/create":
                        Write(context, Store(Read<UploadResourceRequest>(json), parts, user));
                        break;
                    default:
                        Write(context, new BasicResponse { StatusCode = (ResponseCode)404, ErrorMessage = "unknown api " + api });
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Write(context, new BasicResponse { StatusCode = (ResponseCode)500, ErrorMessage = e.Message });
            }
        }

        /// <summary>
        /// 402 for an unknown user, 403 for a wrong password (the client sends its MD5), else a
        /// new token and the user.
        /// </summary>
        private BasicResponse Login(LoginReqeust request)
        {
            var user = _users.FirstOrDefault(u => u.UserName == request.UserId);
            if (user == null)
            {
                return new BasicResponse { StatusCode = ResponseCode.UserNameNotExist, ErrorMessage = "unknown user" };
            }
            if (CryptoHelper.Encrypt32(user.Password).ToLower() != request.Password)
            {
                return new BasicResponse { StatusCode = ResponseCode.PasswordIncorrect, ErrorMessage = "wrong password" };
            }
            var token = Guid.NewGuid().ToString("N");
            lock (_tokens)
            {
                _tokens[token] = user;
            }
            return new LoginAnswer { StatusCode = ResponseCode.OK, TokenId = token, User = new User { UserName = user.UserName, CnName = user.CnName, Photo = user.Photo } };
        }

        /// <summary>
        /// A known token, signed as the client signs: MD5 of token, time stamp and app name.
        /// </summary>
        private bool TryGetUser(BasicPostRequest request, out User user)
        {
            lock (_tokens)
            {
                return _tokens.TryGetValue(request.TokenId ?? string.Empty, out user)
                       && request.Signature == CryptoHelper.Encrypt32(request.TokenId + request.TimeStamp + request.AppName);
            }
        }

        /// <summary>
        /// Every stage; the grades and subjects of the asked stage (else the first); the versions
        /// of the asked subject in it (else its first subject).
        /// </summary>
        private MetadataAnswer Metadata(GetMetadataRequest request)
        {
            var stage = _stages.FirstOrDefault(s => s.Value == request.Stage) ?? _stages.First();
            var subject = stage.Subjects.FirstOrDefault(s => s.Value == request.Subject) ?? stage.Subjects.FirstOrDefault();
            return new MetadataAnswer
            {
                StatusCode = ResponseCode.OK,
                Category = new Category
                {
                    Stages = _stages.Select(s => new Pair { Name = s.Name, Value = s.Value }).ToList(),
                    Grades = stage.Grades,
                    Subjects = stage.Subjects.Select(s => new Pair { Name = s.Name, Value = s.Value }).ToList(),
                    Versions = subject == null ? new List<Pair>() : subject.Versions
                }
            };
        }

        private BasicResponse Store(UploadResourceRequest request, IList<KeyValuePair<string, byte[]>> parts, User user)
        {
            var file = parts.FirstOrDefault(part => part.Key.Contains("name=\"file\""));
            if (file.Value == null)
            {
                return new BasicResponse { StatusCode = (ResponseCode)400, ErrorMessage = "no file" };
            }
            var id = Guid.NewGuid().ToString("N");
            var path = Path.Combine(_storageFolder, id);
            File.WriteAllBytes(path, file.Value);
            var fileName = Regex.Match(file.Key, "filename=\"([^\"]*)\"").Groups[1].Value;
            lock (_resources)
            {
                _resources.Add(new StoredResource
                {
                    Id = id, Name = request.Name, TypeCode = request.TypeCode, Range = (int)request.Range, Chapter = request.Chapter,
                    Extension = Path.GetExtension(fileName).TrimStart('.'), Size = file.Value.Length, FilePath = path, Owner = user.UserName, IconUrl = string.Empty
                });
            }
            return new UploadResourceResponse { StatusCode = ResponseCode.OK };
        }

        /// <summary>
        /// The stored resources of the asked types and ranges (personal ones only for their
        /// owner), in the chapter and with the keywords when given, a page at a time.
        /// </summary>
        private ResourcesAnswer List(GetResourcesRequest request, User user)
        {
            List<StoredResource> found;
            lock (_resources)
            {
                found = _resources.Where(r => (BinaryUtility.ConvertBinaryStringToInt(r.TypeCode) & (int)request.Type) != 0
                                              && (r.Range & (int)request.Range) != 0
                                              && (r.Range != (int)ResourceRange.Personal || r.Owner == user.UserName)
                                              && (string.IsNullOrEmpty(request.Chapter) || r.Chapter == request.Chapter)
                                              && (string.IsNullOrEmpty(request.KeyWords) || r.Name.Contains(request.KeyWords))).ToList();
            }
            var pageSize = Math.Max(1, request.PageSize);
            return new ResourcesAnswer
            {
                StatusCode = ResponseCode.OK,
                Page = new Page
                {
                    TotalCount = found.Count,
                    TotalPages = (found.Count + pageSize - 1) / pageSize,
                    PageSize = pageSize,
                    Result = found.Skip((Math.Max(1, request.PageNumber) - 1) * pageSize).Take(pageSize).ToList()
                }
            };
        }

        private void Download(HttpListenerContext context, DownloadResourceRequest request)
        {
            StoredResource resource;
            lock (_resources)
            {
                resource = _resources.FirstOrDefault(r => r.Id == request.Id);
            }
            if (resource == null)
            {
                Write(context, new BasicResponse { StatusCode = (ResponseCode)404, ErrorMessage = "no such resource" });
                return;
            }
            var data = File.ReadAllBytes(resource.FilePath);
            context.Response.ContentType = "application/octet-stream";
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        private static void Write(HttpListenerContext context, BasicResponse answer)
        {
            byte[] json;
            using (var ms = new MemoryStream())
            {
                new DataContractJsonSerializer(answer.GetType()).WriteObject(ms, answer);
                json = ms.ToArray();
            }
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = json.Length;
            context.Response.OutputStream.Write(json, 0, json.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The parts of a multipart/form-data body: each part's headers and its content.
        /// </summary>
        private static IList<KeyValuePair<string, byte[]>> ReadMultipart(byte[] body, string boundary)
        {
            var parts = new List<KeyValuePair<string, byte[]>>();
            var delimiter = Encoding.ASCII.GetBytes("\r\n--" + boundary);
            var headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
            var data = Encoding.ASCII.GetBytes("\r\n").Concat(body).ToArray();
            var position = IndexOf(data, delimiter, 0);
            while (position >= 0 && position + delimiter.Length + 2 <= data.Length && data[position + delimiter.Length] != '-')
            {
                var start = position + delimiter.Length + 2;
                var contentStart = IndexOf(data, headerEnd, start) + headerEnd.Length;
                var next = IndexOf(data, delimiter, contentStart);
                var content = new byte[next - contentStart];
                Buffer.BlockCopy(data, contentStart, content, 0, content.Length);
                parts.Add(new KeyValuePair<string, byte[]>(Encoding.UTF8.GetString(data, start, contentStart - start), content));
                position = next;
            }
            return parts;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (var i = start; i <= data.Length - pattern.Length; i++)
            {
                var j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}

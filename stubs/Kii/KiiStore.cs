// Stand-in for the Kii cloud (the game's server): an in-process store of users and bucket objects kept in
// Engine.DataFolder/kii.json. When no kii.json exists yet, Open() starts from Engine.DataFolder/kii-seed.json
// (same format) if a test or a run puts one there. Queries return copies of what was stored; every change is written at once.
// File: {"Users":[{"Id":"..","UserName":"..","Token":"..","Fields":{..}}],"Buckets":{"name":[{"Id":"..","Fields":{..}}]}}
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace kii
{
    public class KiiStore
    {
        static KiiStore s_store;

        [JsonProperty] List<KiiUser> Users = new List<KiiUser>();
        [JsonProperty] Dictionary<string, List<KiiObject>> Buckets = new Dictionary<string, List<KiiObject>>();
        [JsonIgnore] string m_file;
        [JsonIgnore] readonly object m_lock = new object();

        [JsonIgnore] public KiiUser CurrentUser { get; private set; }

        // The store of the current data folder (opened again when the folder changes).
        public static KiiStore Open()
        {
            string file = Path.Combine(Engine.DataFolder, "kii.json");
            if (s_store != null && s_store.m_file == file)
                return s_store;
            string seed = Path.Combine(Engine.DataFolder, "kii-seed.json");
            string source = File.Exists(file) ? file : File.Exists(seed) ? seed : null;
            KiiStore store = source == null ? new KiiStore() : JsonConvert.DeserializeObject<KiiStore>(File.ReadAllText(source));
            store.m_file = file;
            s_store = store;
            store.Write();
            return store;
        }

        // Seconds of game time before a request that can't reach the server gives up.
        public const float ConnectTimeout = 10f;

        // Signs in the user of that name, registering it first if there is none, and hands it to done; when the
        // device has no network the server can't be reached, and done gets null after the connect time-out.
        public void Login(string userName, Action<KiiUser> done)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                SdkRunner.After(ConnectTimeout, () => done(null));
                return;
            }
            lock (m_lock)
            {
                KiiUser user = Users.FirstOrDefault(u => u.UserName == userName);
                if (user == null)
                {
                    user = new KiiUser { Id = NewId(), UserName = userName, Token = NewId() };
                    Users.Add(user);
                    Write();
                }
                CurrentUser = user.Clone<KiiUser>();
            }
            done(CurrentUser);
        }

        // Signs in the user holding that token; null when no user has it.
        public KiiUser LoginWithToken(string token)
        {
            lock (m_lock)
            {
                KiiUser user = Users.FirstOrDefault(u => u.Token == token);
                CurrentUser = user == null ? null : user.Clone<KiiUser>();
                return CurrentUser;
            }
        }

        public void Logout()
        {
            CurrentUser = null;
        }

        // Stores the user's fields (the user must exist).
        public void SaveUser(KiiUser user)
        {
            lock (m_lock)
            {
                int i = Users.FindIndex(u => u.Id == user.Id);
                Users[i] = user.Clone<KiiUser>();
                Write();
            }
        }

        public List<KiiUser> QueryUsers(Func<KiiUser, bool> where = null)
        {
            lock (m_lock)
                return Users.Where(where ?? (u => true)).Select(u => u.Clone<KiiUser>()).ToList();
        }

        public KiiBucket Bucket(string name)
        {
            return new KiiBucket(this, name);
        }

        internal KiiObject Save(string bucket, KiiObject obj)
        {
            lock (m_lock)
            {
                List<KiiObject> list;
                if (!Buckets.TryGetValue(bucket, out list))
                    Buckets[bucket] = list = new List<KiiObject>();
                if (obj.Id == null)
                    obj.Id = NewId();
                int i = list.FindIndex(o => o.Id == obj.Id);
                if (i < 0)
                    list.Add(obj.Clone<KiiObject>());
                else
                    list[i] = obj.Clone<KiiObject>();
                Write();
                return obj;
            }
        }

        internal List<KiiObject> Query(string bucket, Func<KiiObject, bool> where)
        {
            lock (m_lock)
            {
                List<KiiObject> list;
                if (!Buckets.TryGetValue(bucket, out list))
                    return new List<KiiObject>();
                return list.Where(where ?? (o => true)).Select(o => o.Clone<KiiObject>()).ToList();
            }
        }

        internal bool Delete(string bucket, string id)
        {
            lock (m_lock)
            {
                List<KiiObject> list;
                if (!Buckets.TryGetValue(bucket, out list) || list.RemoveAll(o => o.Id == id) == 0)
                    return false;
                Write();
                return true;
            }
        }

        static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        void Write()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_file));
            File.WriteAllText(m_file, JsonConvert.SerializeObject(this, Formatting.Indented));
        }
    }

    public class KiiBucket
    {
        readonly KiiStore m_store;
        public readonly string Name;

        internal KiiBucket(KiiStore store, string name)
        {
            m_store = store;
            Name = name;
        }

        // Adds the object (giving it an Id) or replaces the stored one of the same Id.
        public KiiObject Save(KiiObject obj)
        {
            return m_store.Save(Name, obj);
        }

        public List<KiiObject> Query(Func<KiiObject, bool> where = null)
        {
            return m_store.Query(Name, where);
        }

        public KiiObject Get(string id)
        {
            return Query(o => o.Id == id).FirstOrDefault();
        }

        public bool Delete(string id)
        {
            return m_store.Delete(Name, id);
        }
    }

    public class KiiObject
    {
        public string Id;
        public Dictionary<string, object> Fields = new Dictionary<string, object>();

        public object this[string key]
        {
            get { object v; return Fields.TryGetValue(key, out v) ? v : null; }
            set { Fields[key] = value; }
        }

        public bool Has(string key)
        {
            return Fields.ContainsKey(key);
        }

        // The field converted to T (numbers, strings, arrays, lists, objects), or fallback when absent.
        public T Get<T>(string key, T fallback = default(T))
        {
            object v;
            if (!Fields.TryGetValue(key, out v) || v == null)
                return fallback;
            if (v is T)
                return (T)v;
            return Newtonsoft.Json.Linq.JToken.FromObject(v).ToObject<T>();
        }

        internal T Clone<T>() where T : KiiObject
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(this));
        }
    }

    public class KiiUser : KiiObject
    {
        public string UserName;
        public string Token;
    }
}

// Stand-in for the game's web server: the account and save-slot API that the game's *ApiClient
// classes post to. In memory, on http://127.0.0.1:<free port>/, started by the start program and
// the tests with the accounts it should know.
//
// Requests are URL-encoded forms; every path but the two logins needs "Authorization: Token <token>".
// Replies are JSON in the form the game's *JsonResponse classes read. A refused login is a 200
// reply with {"error":{"non_field_errors":[...]}}; other refusals are 4xx with {"detail":"..."}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Start resets all account, token and save state under the gate lock, finds a free loopback port
/// by briefly opening a TcpListener, then serves on a background thread whose loop ends when Stop
/// closes the listener. Each request is read and form-decoded outside the lock but routed inside
/// it, so the static dictionaries see one request at a time. A Refused thrown anywhere in routing
/// becomes its status with a {"detail"} body. Saves are keyed by user and game, then by slot; each
/// write to an existing slot moves its current data into prevJsonData, which the backup load
/// returns.
/// </summary>
public static class GameServer
{
    private class Account
    {
        public string password;
        public DateTime lastActivity;
    }

    private class Save
    {
        public int id;
        public string platform;
        public string dataVersion;
        public string jsonData;
        public string prevJsonData;
        public int num;
        public bool isCompleted;
        public DateTime modified;
    }

    private class Refused : Exception
    {
        public readonly int status;
        public Refused(int status, string detail) : base(detail) { this.status = status; }
    }

    private static readonly object gate = new object();
    private static HttpListener listener;
    private static Thread thread;

    private static Dictionary<string, Account> accounts;
    private static Dictionary<string, string> tokens;                 // token -> user
    private static Dictionary<string, SortedDictionary<int, Save>> saves; // "user/game" -> slot -> save
    private static int nextSaveId;
    private static TimeSpan inactivityLimit;

    /// <summary>
    /// Starts a fresh server (stopping a running one) that knows the given accounts, and returns
    /// its base URL, ending with "/". A session ends after 30 minutes without activity.
    /// </summary>
    public static string Start(params (string user, string password)[] users)
    {
        return Start(TimeSpan.FromMinutes(30), users);
    }

    /// <summary>
    /// As Start, with the time after the last activity (login or heartbeat) at which a heartbeat
    /// is refused as inactive.
    /// </summary>
    public static string Start(TimeSpan inactivity, params (string user, string password)[] users)
    {
        Stop();
        lock (gate)
        {
            inactivityLimit = inactivity;
            accounts = users.ToDictionary(a => a.user, a => new Account { password = a.password });
            tokens = new Dictionary<string, string>();
            saves = new Dictionary<string, SortedDictionary<int, Save>>();
            nextSaveId = 1;
        }

        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        string url = "http://127.0.0.1:" + port + "/";
        listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        var serving = listener;
        thread = new Thread(() => Serve(serving)) { IsBackground = true, Name = "GameServer" };
        thread.Start();
        return url;
    }

    public static void Stop()
    {
        if (listener == null) return;
        listener.Close();
        thread.Join();
        listener = null;
        thread = null;
    }

    private static void Serve(HttpListener serving)
    {
        while (true)
        {
            HttpListenerContext context;
            try
            {
                context = serving.GetContext();
            }
            catch (Exception)
            {
                return; // closed by Stop
            }
            Answer(context);
        }
    }

    private static void Answer(HttpListenerContext context)
    {
        int status = 200;
        object reply;
        try
        {
            if (context.Request.HttpMethod != "POST") throw new Refused(405, "Method \"" + context.Request.HttpMethod + "\" not allowed.");
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            var form = ParseForm(body);
            string path = context.Request.Url.AbsolutePath.Trim('/') + "/";
            string authorization = context.Request.Headers["Authorization"];
            lock (gate)
            {
                reply = Route(path, form, authorization);
            }
        }
        catch (Refused r)
        {
            status = r.status;
            reply = new { detail = r.Message };
        }
        byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
        try
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        catch (Exception)
        {
            // the client went away
        }
    }

    private static Dictionary<string, string> ParseForm(string body)
    {
        var form = new Dictionary<string, string>();
        foreach (var pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            string value = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            form[key] = value;
        }
        return form;
    }

    private static object Route(string path, Dictionary<string, string> form, string authorization)
    {
        if (path == "api/masteruser/login/") return Login(form);
        if (path == "api/masteruser/trial_login/") return TrialLogin(form);

        string user = Authenticate(authorization);
        switch (path)
        {
            case "auth/logout/": return Logout(authorization);
            case "api/masteruser/save_last_activity/": return SaveLastActivity(user);
            case "api/gamesave/get_save_slots/": return GetSaveSlots(user, form);
            case "api/gamesave/create_new_save/": return WriteSave(user, form, true);
            case "api/gamesave/perform_save/": return WriteSave(user, form, false);
            case "api/gamesave/load_save/": return LoadSave(user, form, false);
            case "api/gamesave/load_success_backup_save/": return LoadSave(user, form, true);
            case "api/gamesave/delete_save/": return DeleteSave(user, form);
            case "api/gamesave/mark_as_completed/": return MarkAsCompleted(user, form);
        }
        throw new Refused(404, "Not found.");
    }

    // ---- accounts

    private static object Login(Dictionary<string, string> form)
    {
        string user, password;
        form.TryGetValue("user_name", out user);
        form.TryGetValue("password", out password);
        if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
        {
            return LoginError("Must include \"user_name\" and \"password\".");
        }
        Account account;
        if (!accounts.TryGetValue(user, out account) || account.password != password)
        {
            return LoginError("Unable to log in with provided credentials.");
        }
        return Session(user, account);
    }

    /// <summary>
    /// A trial account has a user name (and a school) but no password; it is made on its first
    /// login. The name of a password account is refused.
    /// </summary>
    private static object TrialLogin(Dictionary<string, string> form)
    {
        string user;
        form.TryGetValue("username", out user);
        if (string.IsNullOrEmpty(user))
        {
            return LoginError("Must include \"username\".");
        }
        Account account;
        if (!accounts.TryGetValue(user, out account))
        {
            account = accounts[user] = new Account();
        }
        else if (account.password != null)
        {
            return LoginError("Unable to log in with provided credentials.");
        }
        return Session(user, account);
    }

    private static object Session(string user, Account account)
    {
        // One token per account, kept until logout.
        string token = tokens.FirstOrDefault(t => t.Value == user).Key;
        if (token == null)
        {
            token = NewToken();
            tokens[token] = user;
        }
        account.lastActivity = DateTime.UtcNow;
        return new { auth_token = token };
    }

    private static object LoginError(string message)
    {
        return new { error = new { non_field_errors = new[] { message } } };
    }

    private static string NewToken()
    {
        var bytes = new byte[20];
        RandomNumberGenerator.Fill(bytes);
        return string.Concat(bytes.Select(b => b.ToString("x2")));
    }

    private static string Authenticate(string authorization)
    {
        if (string.IsNullOrEmpty(authorization))
        {
            throw new Refused(401, "Authentication credentials were not provided.");
        }
        string[] parts = authorization.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        string user;
        if (parts.Length != 2 || parts[0] != "Token" || !tokens.TryGetValue(parts[1], out user))
        {
            throw new Refused(401, "Invalid token.");
        }
        return user;
    }

    private static object Logout(string authorization)
    {
        tokens.Remove(authorization.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]);
        return new { auth_token = string.Empty };
    }

    private static object SaveLastActivity(string user)
    {
        DateTime now = DateTime.UtcNow;
        if (now - accounts[user].lastActivity > inactivityLimit)
        {
            tokens.Remove(tokens.First(t => t.Value == user).Key);
            throw new Refused(403, "Session ended after inactivity.");
        }
        accounts[user].lastActivity = now;
        return new { message = "Last activity saved at " + Timestamp(now) + "." };
    }

    // ---- save slots

    private static SortedDictionary<int, Save> SlotsOf(string user, Dictionary<string, string> form)
    {
        string key = user + "/" + IntField(form, "game");
        SortedDictionary<int, Save> slots;
        if (!saves.TryGetValue(key, out slots))
        {
            slots = new SortedDictionary<int, Save>();
            saves[key] = slots;
        }
        return slots;
    }

    private static Save SaveAt(string user, Dictionary<string, string> form, out int slot)
    {
        slot = IntField(form, "slot");
        Save save;
        if (!SlotsOf(user, form).TryGetValue(slot, out save))
        {
            throw new Refused(404, "No save in slot " + slot + ".");
        }
        return save;
    }

    private static int IntField(Dictionary<string, string> form, string name)
    {
        string text;
        int value;
        if (!form.TryGetValue(name, out text) || !int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
        {
            throw new Refused(400, "\"" + name + "\" must be a whole number.");
        }
        return value;
    }

    private static object GetSaveSlots(string user, Dictionary<string, string> form)
    {
        var data = SlotsOf(user, form).Select(s => new
        {
            slot = s.Key,
            prev_json_data = AsJson(s.Value.prevJsonData),
            json_data = AsJson(s.Value.jsonData),
            modified = Timestamp(s.Value.modified),
            description = Description(s.Value),
        }).ToArray();
        return new { data = data, success = true, error = (string)null };
    }

    /// <summary>
    /// create_new_save and perform_save both write json_data into the slot, keeping the slot's
    /// previous data; a new save also starts the save count and the completion afresh.
    /// </summary>
    private static object WriteSave(string user, Dictionary<string, string> form, bool isNew)
    {
        int slot = IntField(form, "slot");
        string jsonData;
        if (!form.TryGetValue("json_data", out jsonData))
        {
            throw new Refused(400, "\"json_data\" is required.");
        }
        var slots = SlotsOf(user, form);
        Save save;
        if (!slots.TryGetValue(slot, out save))
        {
            save = new Save { id = nextSaveId++ };
            slots[slot] = save;
        }
        else
        {
            save.prevJsonData = save.jsonData;
        }
        if (isNew)
        {
            save.num = 0;
            save.isCompleted = false;
        }
        string value;
        save.platform = form.TryGetValue("platform", out value) ? value : save.platform;
        save.dataVersion = form.TryGetValue("data_version", out value) ? value : save.dataVersion;
        save.jsonData = jsonData;
        save.num++;
        save.modified = DateTime.UtcNow;

        return new
        {
            slot = slot,
            success = true,
            is_active = true,
            is_completed = save.isCompleted,
            description = Description(save),
            gamesave = save.id.ToString(CultureInfo.InvariantCulture),
            error = new string[0],
            num = save.num,
            data = save.jsonData,
        };
    }

    /// <summary>
    /// The slot's save, or as its backup the save before the last one.
    /// </summary>
    private static object LoadSave(string user, Dictionary<string, string> form, bool backup)
    {
        int slot;
        Save save = SaveAt(user, form, out slot);
        if (backup && save.prevJsonData == null)
        {
            throw new Refused(404, "No backup save in slot " + slot + ".");
        }
        return new
        {
            slot = slot,
            prev_data = save.prevJsonData,
            success = true,
            is_active = true,
            gamesave = save.id.ToString(CultureInfo.InvariantCulture),
            error = (string)null,
            data = AsJson(backup ? save.prevJsonData : save.jsonData),
        };
    }

    private static object DeleteSave(string user, Dictionary<string, string> form)
    {
        int slot;
        SaveAt(user, form, out slot);
        SlotsOf(user, form).Remove(slot);
        return new { message = "Save in slot " + slot + " deleted.", success = true };
    }

    private static object MarkAsCompleted(string user, Dictionary<string, string> form)
    {
        int slot;
        Save save = SaveAt(user, form, out slot);
        save.isCompleted = true;
        save.modified = DateTime.UtcNow;
        return new { message = "Save in slot " + slot + " marked as completed.", success = true };
    }

    /// <summary>
    /// Saves are stored as the text the game sent; they are answered as JSON objects when they
    /// parse as JSON, otherwise as the text.
    /// </summary>
    private static JToken AsJson(string text)
    {
        if (text == null) return JValue.CreateNull();
        try
        {
            return JToken.Parse(text);
        }
        catch (JsonReaderException)
        {
            return new JValue(text);
        }
    }

    private static string Description(Save save)
    {
        return "saved " + save.num + " time(s), platform " + save.platform + ", data version " + save.dataVersion
            + (save.isCompleted ? ", completed" : string.Empty);
    }

    private static string Timestamp(DateTime utc)
    {
        return utc.ToString("yyyy-MM-dd'T'HH:mm:ss.ffffff'Z'", CultureInfo.InvariantCulture);
    }
}

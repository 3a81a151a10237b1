// Stand-in for the game's service (ShamanHostService, Utils.REST_URL_SERVICE): a small HTTP server on 127.0.0.1 that answers
// the calls of the game's ShamanServiceConnector (POST <any path>/<call name>, JSON in and out) and keeps users, saves,
// transfer codes, mails, relations and transactions in memory while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ShamanService
{
	const string CODE_LETTERS = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
	static readonly DateTime EPOCH = new DateTime(1970, 1, 1, 0, 0, 0);
	static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

	public List<JObject> users = new List<JObject>();
	public List<JObject> saves = new List<JObject>();
	public List<JObject> mails = new List<JObject>();
	public List<JObject> relations = new List<JObject>();
	public List<JObject> transactions = new List<JObject>();
	public Dictionary<string, int> transferCodes = new Dictionary<string, int>();
	public HashSet<string> usedTransferCodes = new HashSet<string>();

	protected Random random = new Random();
	protected HttpListener listener;

	// dotnet run --project stubs/ShamanService [port]   (else SHAMAN_SERVICE_PORT, else 5080)
	public static void Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("SHAMAN_SERVICE_PORT") ?? "5080";
		new ShamanService().Start(int.Parse(port));
		Console.WriteLine("Shaman service stand-in listening on http://127.0.0.1:" + port + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start(int port)
	{
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	protected void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }

			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			try
			{
				object answer = Answer(context.Request.Url.Segments.Last(), JsonConvert.DeserializeObject<JToken>(body, jsonSettings) as JObject);
				string json = JsonConvert.SerializeObject(answer);
				Console.WriteLine("[service] " + context.Request.Url.Segments.Last() + " -> " + (json.Length > 60 ? json.Substring(0, 60) + "..." : json));
				byte[] bytes = Encoding.UTF8.GetBytes(json);
				context.Response.ContentType = "application/json";
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			}
			catch (Exception e)
			{
				Console.WriteLine("Bad call " + context.Request.Url.AbsolutePath + ": " + e.Message);
				context.Response.StatusCode = 400;
			}
			context.Response.Close();
		}
	}

	public object Answer(string call, JObject input)
	{
		int userId = input == null ? -1 : (int?)input["UserDataId"] ?? -1;
		string username = input == null ? null : (string)input["username"];
		switch (call)
		{
		// users
		case "CheckUserNameUsed":
			return UserByName(username) != null;
		case "SignUpNewUser":
			if (string.IsNullOrEmpty(username) || UserByName(username) != null) return null;
			input["UserDataId"] = users.Count + 1;
			users.Add(input);
			return input;
		case "SignInUser":
			return UserByName(username);
		case "GetUserId":
			return UserByName(username) == null ? -1 : (int)UserByName(username)["UserDataId"];

		// save data
		case "CheckSaveDataExist":
			return SaveOf(userId) != null;
		case "CreateSaveData":
			if (UserById(userId) == null || SaveOf(userId) != null) return false;
			Add(saves, input);
			return true;
		case "GetSaveDataUser":
			return SaveOf(userId);
		case "UpdateSaveData":
			JObject save = SaveOf(userId);
			if (save == null) return false;
			input["objectId"] = save["objectId"];
			input["createdAt"] = save["createdAt"];
			input["updatedAt"] = Date(DateTime.UtcNow);
			saves[saves.IndexOf(save)] = input;
			return true;

		// transfer codes: "1~<code>" / "1~<username>", or "0~<reason>"
		case "GetTransferCode":
			if (UserById(userId) == null) return "0~noUser";
			string code;
			do {
				code = new string(Enumerable.Range(0, 8).Select(i => CODE_LETTERS[random.Next(CODE_LETTERS.Length)]).ToArray());
			} while (transferCodes.ContainsKey(code));
			transferCodes[code] = userId;
			return "1~" + code;
		case "GetUserFromTransferCode":
			string transferCode = input == null ? null : (string)input["transferCode"];
			if (transferCode == null || !transferCodes.ContainsKey(transferCode)) return "0~noUser";
			if (!usedTransferCodes.Add(transferCode)) return "0~codeUsed";
			return "1~" + UserById(transferCodes[transferCode])["username"];

		// mails: the inbox lists the mails not yet claimed nor expired
		case "InsertNewMail":
			if (UserById(userId) == null) return false;
			Add(mails, input);
			return true;
		case "GetAllEmail":
			return MailsToClaim(userId);
		case "GetTotalMailToClaim":
			return MailsToClaim(userId).Length;
		case "UpdateMail":
			JObject mail = mails.Find(m => (int)m["objectId"] == (int?)input["objectId"] && (int)m["UserDataId"] == userId);
			if (mail == null) return false;
			mail["claimed"] = input["claimed"];
			return true;

		// relations: a user's friends, shown with the friend's current save
		case "InsertNewRelation":
			int friendId = (int?)input["friendUserDataId"] ?? -1;
			if (UserById(userId) == null || SaveOf(friendId) == null || friendId == userId) return false;
			if (!relations.Any(r => (int)r["UserDataId"] == userId && (int)r["friendUserDataId"] == friendId))
				Add(relations, input);
			return true;
		case "GetAllRelation":
			return relations.Where(r => (int)r["UserDataId"] == userId).Select(Relation).ToArray();
		case "GetHelpersRandomly":
			return saves.Where(s => (int)s["UserDataId"] != userId).OrderBy(s => random.Next()).Take(5).Select(Helper).ToArray();
		case "SendAskGift":
			JObject relation = relations.Find(r => (int)r["objectId"] == (int?)input["relationId"]);
			int toUser = (int?)input["toUser"] ?? -1;
			if (relation == null || UserById(toUser) == null) return false;
			relation["lastRequest"] = Date(DateTime.UtcNow);
			Add(mails, new JObject {
				{ "UserDataId", toUser }, { "from", input["fromUser"] }, { "message", "Please send me a gift!" }, { "bonus", "gf~1" },
				{ "claimed", false }, { "expiredAt", Date(DateTime.UtcNow.AddDays(7)) } });
			return true;

		// transactions
		case "InsertNewTransaction":
			if (UserById(userId) == null) return false;
			Add(transactions, input);
			return true;
		case "GetTransactionCount":
			return transactions.Count(t => (int)t["UserDataId"] == userId);
		}
		throw new ArgumentException("unknown call " + call);
	}

	protected JObject UserByName(string username)
	{
		return users.Find(u => (string)u["username"] == username);
	}

	protected JObject UserById(int id)
	{
		return users.Find(u => (int)u["UserDataId"] == id);
	}

	protected JObject SaveOf(int userId)
	{
		return saves.Find(s => (int)s["UserDataId"] == userId);
	}

	protected JObject[] MailsToClaim(int userId)
	{
		return mails.Where(m => (int)m["UserDataId"] == userId && !(bool)m["claimed"] && Time(m["expiredAt"]) > DateTime.UtcNow).ToArray();
	}

	protected JObject Relation(JObject relation)
	{
		JObject result = (JObject)relation.DeepClone();
		int friendId = (int)relation["friendUserDataId"];
		JObject save = SaveOf(friendId);
		result["friendUserName"] = UserById(friendId)["username"];
		result["friendUserLevel"] = save["level"];
		result["totalUnlockedLevel"] = save["totalUnlockedLevel"];
		result["monsterUsed"] = save["monsterUsed"];
		result["inventoryMonster"] = save["inventoryMonster"];
		result["totalDayFromLastRequest"] = (int)(DateTime.UtcNow - Time(relation["lastRequest"])).TotalDays;
		return result;
	}

	protected JObject Helper(JObject save)
	{
		int id = (int)save["UserDataId"];
		return new JObject {
			{ "UserDataId", id }, { "username", UserById(id)["username"] }, { "level", save["level"] },
			{ "monsterUsed", save["monsterUsed"] }, { "inventoryMonster", save["inventoryMonster"] }, { "inventoryLevel", save["inventoryLevel"] } };
	}

	protected void Add(List<JObject> list, JObject record)
	{
		record["objectId"] = list.Count + 1;
		record["createdAt"] = record["updatedAt"] = Date(DateTime.UtcNow);
		list.Add(record);
	}

	// dates travel as the game writes them: "/Date(<milliseconds since 1970>)/"
	protected static string Date(DateTime date)
	{
		return "/Date(" + (long)(date - EPOCH).TotalMilliseconds + ")/";
	}

	protected static DateTime Time(JToken date)
	{
		return date == null ? EPOCH : EPOCH.AddMilliseconds(long.Parse(Regex.Match((string)date, @"-?\d+").Value));
	}
}

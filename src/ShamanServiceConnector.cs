/*
 * Talks to the game's web service: each public method turns its argument into a dictionary, and
 * Call posts it as JSON to serviceUrl followed by the call name. The reply text is not handled
 * where the request finishes. Call queues a handler, and Update runs the queue on the main thread,
 * where the handler parses the text and raises the matching event if anyone subscribed. Any
 * failure of the request or of reading the reply is queued as dDisconnected instead. Awake keeps a
 * single instance alive across scenes and may redirect serviceUrl.
 */
using UnityEngine;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Common;
using RenleLia;

// The game's client of its service (Utils.REST_URL_SERVICE): each call is posted as JSON to <service>/<call name>;
// its answer is raised through d<call name> on the main thread (in Update), dDisconnected when the service can't be reached.
public class ShamanServiceConnector : MonoBehaviour {

	public delegate void OnDisconnected();
	public delegate void OnBoolResult(bool result);
	public delegate void OnIntResult(int result);
	public delegate void OnStringResult(string result);
	public delegate void OnUserResult(UserDataInput user);
	public delegate void OnSaveDataResult(SaveDataInput save);
	public delegate void OnMailsResult(MailDataInput[] mails);
	public delegate void OnRelationsResult(RelationDataInput[] relations);
	public delegate void OnUsersResult(UserRelationResult[] users);

	/// <summary>
	/// Each event is raised only from Update; with no subscriber, the reply is dropped.
	/// </summary>
	public event OnDisconnected dDisconnected;
	public event OnBoolResult dCheckUserNameUsed;
	public event OnUserResult dSignUpNewUser;
	public event OnUserResult dSignInUser;
	public event OnBoolResult dCheckSaveDataExist;
	public event OnBoolResult dCreateSaveData;
	public event OnSaveDataResult dGetSaveDataUser;
	public event OnBoolResult dUpdateSaveData;
	public event OnStringResult dGetTransferCode;
	public event OnStringResult dGetUserFromTransferCode;
	public event OnMailsResult dGetAllEmail;
	public event OnIntResult dGetTotalMail;
	public event OnIntResult dGetTotalMailToClaim;
	public event OnBoolResult dInsertNewMail;
	public event OnBoolResult dUpdateMail;
	public event OnRelationsResult dGetAllRelation;
	public event OnBoolResult dInsertNewRelation;
	public event OnUsersResult dGetHelpersRandomly;
	public event OnIntResult dGetUserId;
	public event OnBoolResult dSendAskGift;
	public event OnIntResult dGetTransactionCount;
	public event OnBoolResult dInsertNewTransaction;

	// the service's address; the setting SHAMAN_SERVICE_URL (scheme, host and port) points it elsewhere
	public string serviceUrl = Utils.REST_URL_SERVICE;

	/// <summary>
	/// One shared client serves all calls; a request taking over 15 seconds fails and is reported
	/// through dDisconnected.
	/// </summary>
	private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
	private static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
	/// <summary>
	/// A thread-safe queue, since Call may finish on a different thread than Update.
	/// </summary>
	private readonly ConcurrentQueue<Action> answers = new ConcurrentQueue<Action>();

	private static ShamanServiceConnector instance = null;
	public static ShamanServiceConnector Instance {
		get { return instance; }
	}

	void Awake () {
		// A second copy destroys itself, so Instance and the events stay with the first.
		if (instance != null && instance != this)
		{
			Destroy (this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this.gameObject);

		// Read once at startup; changing the setting later has no effect.
		string setting = Environment.GetEnvironmentVariable("SHAMAN_SERVICE_URL");
		if (!string.IsNullOrEmpty(setting))
		{
			serviceUrl = setting.TrimEnd('/') + new Uri(Utils.REST_URL_SERVICE).AbsolutePath;
		}
	}

	void Update () {
		Action answer;
		// Drains everything queued so far in one frame, in the order the replies came in.
		while (answers.TryDequeue(out answer))
		{
			answer();
		}
	}

	#region users
	public void CheckUserNameUsed(string username)
	{
		// The reply must be JSON of the event's type, here true or false.
		Call("CheckUserNameUsed", new Dictionary<string, object> { { "username", username } }, text => { if (dCheckUserNameUsed != null) dCheckUserNameUsed(Parse<bool>(text)); });
	}

	public void SignUpNewUser(UserDataInput iUser)
	{
		// Sign-up and sign-in both answer with a user record, or null when the reply is null.
		Call("SignUpNewUser", iUser.ToDictionary(), text => { if (dSignUpNewUser != null) dSignUpNewUser(Record<UserDataInput>(text)); });
	}

	public void SignInUser(UserDataInput iUser)
	{
		Call("SignInUser", iUser.ToDictionary(), text => { if (dSignInUser != null) dSignInUser(Record<UserDataInput>(text)); });
	}

	public void GetUserId(string username)
	{
		Call("GetUserId", new Dictionary<string, object> { { "username", username } }, text => { if (dGetUserId != null) dGetUserId(Parse<int>(text)); });
	}
	#endregion

	#region save data
	public void CheckSaveDataExist(UserDataInput iUser)
	{
		Call("CheckSaveDataExist", Dict(iUser), text => { if (dCheckSaveDataExist != null) dCheckSaveDataExist(Parse<bool>(text)); });
	}

	public void CreateSaveData(SaveDataInput iSave)
	{
		Call("CreateSaveData", iSave.ToDictionary(), text => { if (dCreateSaveData != null) dCreateSaveData(Parse<bool>(text)); });
	}

	public void GetSaveDataUser(UserDataInput iUser)
	{
		Call("GetSaveDataUser", Dict(iUser), text => { if (dGetSaveDataUser != null) dGetSaveDataUser(Record<SaveDataInput>(text)); });
	}

	public void UpdateSaveData(SaveDataInput iSave)
	{
		// A null save posts the JSON text null.
		Call("UpdateSaveData", iSave == null ? null : iSave.ToDictionary(), text => { if (dUpdateSaveData != null) dUpdateSaveData(Parse<bool>(text)); });
	}
	#endregion

	#region transfer code
	// answers "1~<code>", or "0~<reason>"
	public void GetTransferCode(UserDataInput iUser)
	{
		// The answer string is passed on as it is; splitting on '~' is left to subscribers.
		Call("GetTransferCode", Dict(iUser), text => { if (dGetTransferCode != null) dGetTransferCode(Parse<string>(text)); });
	}

	// answers "1~<username>", or "0~noUser" / "0~codeUsed"
	public void GetUserFromTransferCode(string transferCode)
	{
		Call("GetUserFromTransferCode", new Dictionary<string, object> { { "transferCode", transferCode } }, text => { if (dGetUserFromTransferCode != null) dGetUserFromTransferCode(Parse<string>(text)); });
	}
	#endregion

	#region mails
	public void GetAllEmail(UserDataInput iUser)
	{
		Call("GetAllEmail", Dict(iUser), text => { if (dGetAllEmail != null) dGetAllEmail(Records<MailDataInput>(text)); });
	}

	public void GetTotalMailToClaim(UserDataInput iUser)
	{
		Call("GetTotalMailToClaim", Dict(iUser), text => {
			// One reply feeds both events with the same count.
			int total = Parse<int>(text);
			if (dGetTotalMailToClaim != null) dGetTotalMailToClaim(total);
			if (dGetTotalMail != null) dGetTotalMail(total);
		});
	}

	public void InsertNewMail(MailDataInput iMail)
	{
		Call("InsertNewMail", iMail.ToDictionary(), text => { if (dInsertNewMail != null) dInsertNewMail(Parse<bool>(text)); });
	}

	public void UpdateMail(MailDataInput iMail)
	{
		Call("UpdateMail", iMail.ToDictionary(), text => { if (dUpdateMail != null) dUpdateMail(Parse<bool>(text)); });
	}
	#endregion

	#region relations
	public void GetAllRelation(UserDataInput iUser)
	{
		Call("GetAllRelation", Dict(iUser), text => { if (dGetAllRelation != null) dGetAllRelation(Records<RelationDataInput>(text)); });
	}

	public void InsertNewRelation(RelationDataInput iRelation)
	{
		Call("InsertNewRelation", iRelation.ToDictionary(), text => { if (dInsertNewRelation != null) dInsertNewRelation(Parse<bool>(text)); });
	}

	public void GetHelpersRandomly(UserDataInput iUser)
	{
		Call("GetHelpersRandomly", Dict(iUser), text => { if (dGetHelpersRandomly != null) dGetHelpersRandomly(Records<UserRelationResult>(text)); });
	}

	public void SendAskGift(string fromUser, int toUser, int relationId)
	{
		// This call's body is built from its three arguments.
		Dictionary<string, object> ask = new Dictionary<string, object> { { "fromUser", fromUser }, { "toUser", toUser }, { "relationId", relationId } };
		Call("SendAskGift", ask, text => { if (dSendAskGift != null) dSendAskGift(Parse<bool>(text)); });
	}
	#endregion

	#region transactions
	public void GetTransactionCount(UserDataInput iUser)
	{
		Call("GetTransactionCount", Dict(iUser), text => { if (dGetTransactionCount != null) dGetTransactionCount(Parse<int>(text)); });
	}

	public void InsertNewTransaction(TransactionDataInput iTransaction)
	{
		Call("InsertNewTransaction", iTransaction.ToDictionary(), text => { if (dInsertNewTransaction != null) dInsertNewTransaction(Parse<bool>(text)); });
	}
	#endregion

	// posts the call; its answer (or dDisconnected) waits in the queue for the next Update
	protected async void Call(string method, Dictionary<string, object> input, Action<string> answer)
	{
		try
		{
			StringContent content = new StringContent(JsonConvert.SerializeObject(input), Encoding.UTF8, "application/json");
			HttpResponseMessage response = await client.PostAsync(serviceUrl + method, content);
			// A non-success status throws here and is reported like a lost connection.
			response.EnsureSuccessStatusCode();
			string text = await response.Content.ReadAsStringAsync();
			// Only the request and the reading are inside the try; parsing and the event run later
			// in Update, outside it.
			answers.Enqueue(() => answer(text));
		}
		catch (Exception e)
		{
			answers.Enqueue(() => {
				// Logged on the main thread together with the event.
				Debug.Log("Service call " + method + " failed: " + e.Message);
				if (dDisconnected != null) dDisconnected();
			});
		}
	}

	protected static Dictionary<string, object> Dict(UserDataInput iUser)
	{
		// Lets a null user through as a null body.
		return iUser == null ? null : iUser.ToDictionary();
	}

	protected static T Parse<T>(string text)
	{
		return JsonConvert.DeserializeObject<T>(text, jsonSettings);
	}

	protected static T Record<T>(string text) where T : class, new()
	{
		// A reply of null gives a null dictionary and so a null record.
		return Record<T>(Parse<Dictionary<string, object>>(text));
	}

	/// <summary>
	/// Shared by both Record and Records: a null dictionary gives null instead of an empty record.
	/// </summary>
	protected static T Record<T>(Dictionary<string, object> iDict) where T : class, new()
	{
		if (iDict == null) return null;
		T record = new T();
		// T needs a public method named FromDictionary that takes the dictionary; it is looked up
		// by name at run time, not checked at compile time.
		typeof(T).GetMethod("FromDictionary").Invoke(record, new object[] { iDict });
		return record;
	}

	protected static T[] Records<T>(string text) where T : class, new()
	{
		// A null reply gives an empty array; a null entry in the list gives a null element.
		List<Dictionary<string, object>> list = Parse<List<Dictionary<string, object>>>(text) ?? new List<Dictionary<string, object>>();
		T[] records = new T[list.Count];
		for (int i = 0; i < list.Count; i++)
		{
			records[i] = Record<T>(list[i]);
		}
		return records;
	}
}

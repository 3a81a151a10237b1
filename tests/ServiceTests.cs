/*
 * Exercises ShamanServiceConnector against a local ShamanService over HTTP. Each call goes through
 * Ask, which hooks the connector's answer event, makes the request and runs engine frames until
 * the event fires. Player mirrors sign-up followed by the first cloud save, and the tests build
 * sign-in, transfer codes, mail, friends and gift requests on it, each against a fresh service.
 * Because answers arrive as events, a missing answer shows up as a failed "no answer" assertion
 * rather than a hang.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Common;
using RenleLia;
using UnityEngine;
using Xunit;

// Online play: the game's ShamanServiceConnector against the service stand-in, started here on a free port.
public class ServiceTests : IDisposable
{
	/// <summary>
	/// Field initializers run before the constructor, so the service and its URL variable are in
	/// place before the connector is created; xUnit builds a new instance, and so a new service,
	/// for each test.
	/// </summary>
	ShamanService service = StartService();
	ShamanServiceConnector connector;

	// the service stand-in on a free port of 127.0.0.1, the connector pointed at it
	internal static ShamanService StartService()
	{
		// Binding port 0 lets the OS pick a free port, which is read back and released for the
		// service.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		ShamanService service = new ShamanService();
		service.Start(port);
		Environment.SetEnvironmentVariable("SHAMAN_SERVICE_URL", "http://127.0.0.1:" + port);
		return service;
	}

	public ServiceTests()
	{
		Engine.Reset();
		PlayerData.Reset();
		connector = new GameObject("ShamanServiceConnector").AddComponent<ShamanServiceConnector>();
	}

	public void Dispose()
	{
		service.Stop();
	}

	// makes the call and runs frames until the connector raises its answer
	T Ask<T>(Action<Action<T>> listen, Action call)
	{
		T result = default(T);
		bool answered = false;
		// Subscribing before the call means an answer raised during the call itself is still
		// caught.
		listen(r => { result = r; answered = true; });
		call();
		// At most 500 frames with 10 ms sleeps, about five seconds, before the test gives up.
		for (int i = 0; i < 500 && !answered; i++) { Engine.Frame(0.02f); Thread.Sleep(10); }
		Assert.True(answered, "no answer");
		return result;
	}

	/// <summary>
	/// Each wrapper passes h.Invoke so a plain Action&lt;T&gt; can be added to the connector's own
	/// event type.
	/// </summary>
	bool NameUsed(string name) { return Ask<bool>(h => connector.dCheckUserNameUsed += h.Invoke, () => connector.CheckUserNameUsed(name)); }
	UserDataInput SignUpNew(string name) { return Ask<UserDataInput>(h => connector.dSignUpNewUser += h.Invoke, () => connector.SignUpNewUser(new UserDataInput { username = name })); }
	UserDataInput SignIn(string name) { return Ask<UserDataInput>(h => connector.dSignInUser += h.Invoke, () => connector.SignInUser(new UserDataInput { username = name })); }
	SaveDataInput CloudSave(UserDataInput user) { return Ask<SaveDataInput>(h => connector.dGetSaveDataUser += h.Invoke, () => connector.GetSaveDataUser(user)); }
	bool UpdateSave(UserDataInput user) { return Ask<bool>(h => connector.dUpdateSaveData += h.Invoke, () => connector.UpdateSaveData(Utils.UpdateSaveDataInput(user))); }
	MailDataInput[] Inbox(UserDataInput user) { return Ask<MailDataInput[]>(h => connector.dGetAllEmail += h.Invoke, () => connector.GetAllEmail(user)); }
	int MailsToClaim(UserDataInput user) { return Ask<int>(h => connector.dGetTotalMailToClaim += h.Invoke, () => connector.GetTotalMailToClaim(user)); }
	bool SendMail(int toUser, string from, string bonus)
	{
		MailDataInput mail = new MailDataInput { UserDataId = toUser, from = from, message = "gift", bonus = bonus, expiredAt = DateTime.UtcNow.AddDays(7) };
		return Ask<bool>(h => connector.dInsertNewMail += h.Invoke, () => connector.InsertNewMail(mail));
	}
	string UserFromCode(string code) { return Ask<string>(h => connector.dGetUserFromTransferCode += h.Invoke, () => connector.GetUserFromTransferCode(code)); }

	// a new player as TitleScreen makes one: sign up, then the first cloud save
	UserDataInput Player(string name, int money)
	{
		UserDataInput user = SignUpNew(name);
		Assert.False(Ask<bool>(h => connector.dCheckSaveDataExist += h.Invoke, () => connector.CheckSaveDataExist(user)));
		// The first save is built from PlayerData, so the money is set just before CreateSaveData.
		PlayerData.stat_money = money;
		Assert.True(Ask<bool>(h => connector.dCreateSaveData += h.Invoke, () => connector.CreateSaveData(Utils.NewSaveDataInput(user))));
		return user;
	}

	[Fact]
	public void SignUpNewPlayer_TakenNameRefused()
	{
		Assert.False(NameUsed("ann"));
		UserDataInput ann = Player("ann", 100);
		Assert.True(ann.UserDataId > 0);
		Assert.True(NameUsed("ann"));
		// A taken name makes sign-up answer null rather than a user.
		Assert.Null(SignUpNew("ann"));
	}

	[Fact]
	public void SignIn_LoadsCloudSaveUpdatedAfterBattleAndPurchase()
	{
		UserDataInput ann = Player("ann", 100);
		PlayerData.stat_money = 777;
		Assert.True(UpdateSave(ann));
		TransactionDataInput purchase = new TransactionDataInput { UserDataId = ann.UserDataId, itemType = "b_10_gem", price = 0.99m, priceType = "USD", supplier = "GO", claimed = true };
		Assert.True(Ask<bool>(h => connector.dInsertNewTransaction += h.Invoke, () => connector.InsertNewTransaction(purchase)));
		Assert.Equal(1, Ask<int>(h => connector.dGetTransactionCount += h.Invoke, () => connector.GetTransactionCount(ann)));

		// Reset clears the local 777, so reading it back shows it came from the cloud save.
		PlayerData.Reset();
		UserDataInput signedIn = SignIn("ann");
		Assert.Equal(ann.UserDataId, signedIn.UserDataId);
		Assert.True(Ask<bool>(h => connector.dCheckSaveDataExist += h.Invoke, () => connector.CheckSaveDataExist(signedIn)));
		Utils.ProcessSaveDataFromServer(CloudSave(signedIn));
		Assert.Equal(777, PlayerData.stat_money);
		Assert.Null(SignIn("nobody"));
	}

	[Fact]
	public void TransferCode_TakesOverOnce_UnknownRefused()
	{
		UserDataInput ann = Player("ann", 100);
		// The answer is "1~" followed by the code. The code works once for its user and then reads
		// as used, while an unknown code reads as no user.
		string[] code = Ask<string>(h => connector.dGetTransferCode += h.Invoke, () => connector.GetTransferCode(ann)).Split('~');
		Assert.Equal("1", code[0]);
		Assert.Equal("1~ann", UserFromCode(code[1]));
		Assert.Equal("0~codeUsed", UserFromCode(code[1]));
		Assert.Equal("0~noUser", UserFromCode("NOSUCHCODE"));
	}

	[Fact]
	public void MailInbox_GiftListedAndClaimed()
	{
		UserDataInput ann = Player("ann", 100);
		Assert.True(SendMail(ann.UserDataId, "bob", "gm~5"));
		Assert.True(SendMail(ann.UserDataId, "bob", "go~50"));
		// No user 999 exists, so this mail is refused.
		Assert.False(SendMail(999, "bob", "gm~5"));
		Assert.Equal(2, MailsToClaim(ann));
		MailDataInput gift = Inbox(ann).Single(m => m.bonus == "gm~5");
		Assert.Equal("bob", gift.from);
		gift.claimed = true;
		Assert.True(Ask<bool>(h => connector.dUpdateMail += h.Invoke, () => connector.UpdateMail(gift)));
		// Claiming the gm~5 mail leaves only the go~50 one listed.
		Assert.Equal("go~50", Inbox(ann).Single().bonus);

		// a mail sent with no bonus is read back as one without
		Assert.True(SendMail(ann.UserDataId, "bob", null));
		Assert.Equal("", Inbox(ann).Single(m => m.bonus != "go~50").bonus);
	}

	[Fact]
	public void Friends_HelperBefriended_AskGiftAnswered()
	{
		UserDataInput ann = Player("ann", 100);
		UserDataInput bob = Player("bob", 200);
		// With only ann and bob signed up, bob is the one helper offered to ann.
		UserRelationResult helper = Ask<UserRelationResult[]>(h => connector.dGetHelpersRandomly += h.Invoke, () => connector.GetHelpersRandomly(ann)).Single();
		Assert.Equal("bob", helper.username);

		RelationDataInput befriend = new RelationDataInput { UserDataId = ann.UserDataId, friendUserDataId = helper.UserDataId, friendUserName = helper.username };
		Assert.True(Ask<bool>(h => connector.dInsertNewRelation += h.Invoke, () => connector.InsertNewRelation(befriend)));
		RelationDataInput friend = Ask<RelationDataInput[]>(h => connector.dGetAllRelation += h.Invoke, () => connector.GetAllRelation(ann)).Single();
		Assert.Equal("bob", friend.friendUserName);

		// A gift request reaches the friend as a mail in their inbox whose bonus begins gf~.
		Assert.True(Ask<bool>(h => connector.dSendAskGift += h.Invoke, () => connector.SendAskGift("ann", friend.friendUserDataId, friend.objectId)));
		MailDataInput request = Inbox(bob).Single();
		Assert.Equal("ann", request.from);
		Assert.StartsWith("gf~", request.bonus);

		// The sender's id is looked up by name so the gift can be sent back.
		int annId = Ask<int>(h => connector.dGetUserId += h.Invoke, () => connector.GetUserId(request.from));
		Assert.True(SendMail(annId, "bob", "mn~1"));
		Assert.Equal("mn~1", Inbox(ann).Single().bonus);
	}

	[Fact]
	public void ServiceDown_RaisesDisconnected()
	{
		service.Stop();
		bool answered = false;
		connector.dCheckUserNameUsed += used => answered = true;
		// With the service stopped, only dDisconnected fires; it is adapted to report true, and
		// the name-check event must stay silent.
		Assert.True(Ask<bool>(h => connector.dDisconnected += () => h(true), () => connector.CheckUserNameUsed("ann")));
		Assert.False(answered);
	}
}

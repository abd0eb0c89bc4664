/*
 * Exercises the shared library types on their own, away from the menus: parsing, bit and item
 * storage through the serializer, the intrusive list, GUID lookup, the task service, geometry,
 * string and file helpers, device data and sign-in. Most tests build their inputs in memory or
 * under m_data and check the results directly. Only the menu loader test loads a level.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Galnovo;
using Ini;
using Interfacable;
using MT;
using SOLMEREN;
using UnityEngine;
using Xunit;

public class LibraryTests : EngineTest
{
	[Fact]
	public void J49_IniParser_ReadsRepeatedSettingsOfASection()
	{
		// The same key repeated in one section keeps every value in order. The same key in another
		// section is not mixed in.
		string path = Path.Combine(m_data, "Settings.ini");
		File.WriteAllText(path, "[Localization]\nLanguage=EN\nLanguage=FR\nVoices=EN\n[Other]\nLanguage=DE\n");
		IniParser ini = new IniParser();
		ini.Parse(path);
		Setting[] languages = ini.GetSettings("Localization", "Language");
		Assert.Equal(new[] { "EN", "FR" }, System.Array.ConvertAll(languages, s => s.value));
		Assert.Single(ini.GetSettings("Localization", "Voices"));
	}

	[Fact]
	public void J50_BitsFieldAndUnlockedItems_RoundTripThroughTheFormatter()
	{
		// Bits 0 and 69 are the two ends of a 70-bit field. Bit 70 lies past the end and must read
		// unset.
		BitsField bits = new BitsField(70);
		bits.Set(0);
		bits.Set(69);
		UnlockedItems items = new UnlockedItems(8);
		items.Add(3);
		items.Add(5);
		WrapFormatter formatter = new WrapFormatter();
		MemoryStream stream = new MemoryStream();
		// Both objects go into one stream one after the other. Each Deserialize must therefore
		// read exactly its own bytes, or the next read goes wrong.
		bits.Serialize(stream, formatter);
		items.Serialize(stream, formatter);
		stream.Position = 0;
		// readBits is built without a size, so its size has to come from the stream.
		BitsField readBits = new BitsField();
		UnlockedItems readItems = new UnlockedItems(8);
		Assert.True(readBits.Deserialize(stream, formatter));
		Assert.True(readItems.Deserialize(stream, formatter));
		Assert.True(readBits.IsSet(0) && readBits.IsSet(69) && !readBits.IsSet(68));
		Assert.False(readBits.IsSet(70));
		Assert.Equal(new List<int> { 3, 5 }, readItems.list);
		// "123456789" is the usual CRC-32 check input, and 0xCBF43926 is its standard check value.
		Assert.Equal(0xCBF43926u, Crc32.Compute(Encoding.ASCII.GetBytes("123456789")));
	}

	class Item : INode<string>
	{
		public Item(string name) : base(name) { }
	}

	[Fact]
	public void J51_IntrusiveList_KeepsOrderAndRefusesANodeAlreadyInAList()
	{
		Interfacable.IList list = new Interfacable.IList();
		Item a = new Item("a"), b = new Item("b"), c = new Item("c");
		Assert.True(list.Append(a));
		Assert.True(list.Append(c));
		// AttachBefore puts b between a and c. Appending b again fails because b is already
		// linked.
		Assert.True(list.AttachBefore(c, b));
		Assert.False(list.Append(b));
		Assert.Equal(3u, list.Count);
		Assert.Same(b, a.nxt);
		// PopFirst removes a and leaves b at the head. CheckConsistency then walks the links from
		// end to end.
		Assert.Same(a, list.PopFirst());
		Assert.Same(b, list.first);
		Assert.True(list.CheckConsistency());
	}

	// The scenes map's scenes are found back by their ids; one that its owner drops is collected and found no more.
	[Fact]
	public void J51_GUID_ResolvesLiveScenesButNotADroppedOne()
	{
		Scene kept = new Scene();
		// The dropped scene's id comes from a method that cannot be inlined. No local in this
		// frame then holds the scene while it is collected.
		int dropped = DroppedSceneId();
		// Collect and wait for finalizers, so that the dropped scene is gone before the lookup.
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		Assert.Same(kept, GUID.Resolve(kept));
		// Resolve takes any IGUID, so a bare Id that carries the dropped number is enough for the
		// lookup.
		Assert.Null(GUID.Resolve(new Id { guid = dropped }));
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	static int DroppedSceneId()
	{
		return new Scene().guid;
	}

	class Id : IGUID
	{
		public int guid { get; set; }
	}

	[Fact]
	public void J52_TaskService_WorkersRunQueuedRequests()
	{
		int done = 0;
		// Two workers share 20 queued requests. The counter uses Interlocked because the callback
		// runs on the worker threads.
		Service service = new Service("test", 2, request => { Interlocked.Increment(ref done); return 0; });
		List<TaskRequest> requests = new List<TaskRequest>();
		for (int i = 0; i < 20; i++)
		{
			TaskRequest request = new TaskRequest();
			requests.Add(request);
			Assert.True(service.Push(request));
		}
		service.Start();
		// Waits up to five seconds for all 20 to run, and stops the service before the final
		// checks read the results.
		SpinWait.SpinUntil(() => Volatile.Read(ref done) == 20, 5000);
		service.Stop();
		Assert.Equal(20, done);
		Assert.All(requests, r => Assert.True(r.completed));
	}

	[Fact]
	public void J52_TaskRequestQueue_WrapsACapacityThatIsNotAPowerOfTwo()
	{
		TaskRequestQueue queue = new TaskRequestQueue(40); // rounded to 48
		List<TaskRequest> order = new List<TaskRequest>();
		// Three rounds of 40 fills and drains push the read and write positions past the end of
		// the 48 slots. The wrap must keep first-in, first-out order for a size that is not a
		// power of two.
		for (int round = 0; round < 3; round++)
		{
			for (int i = 0; i < 40; i++)
			{
				TaskRequest request = new TaskRequest();
				order.Add(request);
				Assert.True(queue.Queue(request));
			}
			for (int i = 0; i < 40; i++)
				Assert.Same(order[round * 40 + i], queue.DeQueue());
		}
		// DeQueue returns null on an empty queue.
		Assert.Null(queue.DeQueue());
	}

	[Fact]
	public void J53_CollisionUtils_RaycastHitsTheNearFaceOfABox()
	{
		Bounds box = CollisionUtils.GetBounds(new Vector3(-1, -1, -1), new Vector3(1, 1, 1));
		float t;
		Vector3 impact;
		// A ray along x at height 0 enters the box of side 2 at x = -1. The same ray at height 3
		// passes above it and misses.
		Assert.True(CollisionUtils.Raycast(new Vector3(-5, 0, 0), new Vector3(5, 0, 0), box, out t, out impact));
		Assert.Equal(-1f, impact.x, 3);
		Assert.False(CollisionUtils.Raycast(new Vector3(-5, 3, 0), new Vector3(5, 3, 0), box, out t, out impact));
	}

	[Fact]
	public void J54_StringUtils_SplitsFieldsKeepingAOneCharacterLastField()
	{
		// Empty fields between commas are dropped and leading spaces are trimmed, and a trailing
		// comma adds no field. 2048 bytes formats as "2 Ko".
		Assert.Equal(new List<string> { "a", "bc", "d" }, StringUtils.GetDelimitedFields("a,, bc,d", ','));
		Assert.Equal(new List<string> { "a", "bc" }, StringUtils.GetDelimitedFields("a,bc,", ','));
		Assert.Equal("2 Ko", (string)(SizeStr)2048);
	}

	[Fact]
	public void J54_FilesUtils_SearchOptionDecidesTheDepth()
	{
		Directory.CreateDirectory(Path.Combine(m_data, "sub"));
		File.WriteAllText(Path.Combine(m_data, "top.sav"), "");
		File.WriteAllText(Path.Combine(m_data, "sub", "deep.sav"), "");
		// top.sav sits at the root and deep.sav in sub. That gives one file for the top directory
		// only and two when subdirectories are searched.
		Assert.Single(FilesUtils.GetFiles(m_data, "*.sav", FilesUtils.SearchOption.TopDirectoryOnly));
		Assert.Equal(2, FilesUtils.GetFiles(m_data, "*.sav", FilesUtils.SearchOption.AllDirectories).Length);
	}

	[Fact]
	public void J48_DeviceData_LoadsOnThisDeviceAndRefusesAnotherDevicesData()
	{
		// Console output is captured so the test can check that no deserialization failure was
		// logged. The finally block puts it back even when an assertion throws.
		TextWriter output = System.Console.Out;
		StringWriter log = new StringWriter();
		System.Console.SetOut(log);
		try
		{
			ABCInAppData data = new ABCInAppData();
			data.autoSolveCount = 7;
			string saved = DeviceDataGenerator.SaveData(data);
			Assert.Equal(7, DeviceDataGenerator.LoadData<ABCInAppData>(saved).autoSolveCount);
			Assert.DoesNotContain("deserialization failed", log.ToString());
			// The stored string is unwrapped, its first byte is flipped and it is wrapped again
			// the same way, so only the payload differs. Loading it must give null.
			byte[] raw = Obfuscator.Deobfuscate(System.Convert.FromBase64String(saved));
			raw[0] ^= 0xFF;
			Assert.Null(DeviceDataGenerator.LoadData<ABCInAppData>(System.Convert.ToBase64String(Obfuscator.Obfuscate(raw))));
		}
		finally
		{
			System.Console.SetOut(output);
		}
	}

	[Fact]
	public void UIMenuLoader_DisabledWhileLoading_LeavesItsMenuHidden()
	{
		// The loader is built on an inactive object so its menu index is set before it wakes, and
		// it is disabled straight after activation. Three frames later the help menu must still be
		// hidden.
		Level.Load("lon_sco_01_street_morning");
		uint help = UIGameDescExt.Val(UIGameDesc.Menu.HELP);
		GameObject holder = new GameObject("Loader");
		holder.SetActive(false);
		UIMenuLoader loader = holder.AddComponent<UIMenuLoader>();
		loader.m_menuIndex = (int)help;
		holder.SetActive(true);
		loader.enabled = false;
		Engine.RunFrames(3);
		Assert.False(Singleton<UIManager>.Instance.IsMenuShown(help));
	}

	[Fact]
	public void J47_SocialManager_SignsInAndReportsAnUnlockedAchievement()
	{
		// Sign-in and the unlock each get two frames. The platform then reports the achievement at
		// 100 percent progress.
		SocialManager social = new SocialManager();
		social.Init();
		social.LogIn();
		Engine.RunFrames(2);
		social.UnlockAchievement("trophy_test");
		Engine.RunFrames(2);
		Assert.True(Social.localUser.authenticated);
		Assert.Equal(100.0, GooglePlayGames.PlayGamesPlatform.Instance.progress["trophy_test"]);
	}
}

/*
 * Checks the track and car prop scripts one at a time, each against a small hand-built scene that
 * one or more host steps then run. Parts are one-vertex meshes that share the single Diffuse
 * material mat, so a script that writes to the shared material instead of a copy shows up in mat
 * itself. Add fills a component's fields while its object is inactive. The asset bundle test lays
 * files out under persistentDataPath and points UNITY_WWW_HOST there, so the downloads read those
 * files.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class PropsTests : World
{
	/// <summary>
	/// Every Part in a test shares this material, so asserting on it shows whether a script changed
	/// the shared material.
	/// </summary>
	readonly Material mat = new Material(Shader.Find("Diffuse"));

	MeshFilter Part(Transform parent, Vector3 at, Vector3 vertex)
	{
		var go = new GameObject("Part");
		go.transform.parent = parent;
		go.transform.position = at;
		go.AddComponent<MeshRenderer>().sharedMaterial = mat;
		MeshFilter f = go.AddComponent<MeshFilter>();
		// The one vertex makes a combined mesh's vertex list show each part's world position plus
		// its vertex.
		f.sharedMesh = new Mesh { vertices = new[] { vertex } };
		return f;
	}

	// Fields set before Awake, as a scene's object is.
	static T Add<T>(Action<T> set) where T : MonoBehaviour
	{
		var go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(true);
		return c;
	}

	static DS_DecalProjector Projector(Vector3 at)
	{
		var p = new GameObject("Projector").AddComponent<DS_DecalProjector>();
		// Each projector sits under its own Decal object that holds a DecalUpdater, and the movers
		// reach that updater through the projector's parent.
		p.transform.parent = new GameObject("Decal").AddComponent<DecalUpdater>().transform;
		p.transform.localPosition = at;
		return p;
	}

	static SideDecalMover Side()
	{
		// The mirror projector starts at x = -1.
		DS_DecalProjector p = Projector(Vector3.zero), m = Projector(new Vector3(-1, 0, 0));
		return Add<SideDecalMover>(s => { s.projector = p; s.symmetryProjector = m; s.decalUpdater = p.transform.parent.GetComponent<DecalUpdater>(); s.symmetryDecalUpdater = m.transform.parent.GetComponent<DecalUpdater>(); });
	}

	static TopDecalMover Top()
	{
		DS_DecalProjector p = Projector(Vector3.zero);
		return Add<TopDecalMover>(s => { s.projector = p; s.decalUpdater = p.transform.parent.GetComponent<DecalUpdater>(); });
	}

	/// <summary>
	/// Rounds the distance to 3 decimal places before comparing it with zero.
	/// </summary>
	static void Near(Vector3 e, Vector3 a) { Assert.Equal(0f, Vector3.Distance(e, a), 3); }

	[Fact]
	public void Decals_move_scale_and_rotate_while_keys_or_buttons_are_held()
	{
		SideDecalMover side = Side();
		TopDecalMover top = Top();
		// Everything is held for 0.5 s and then released for 0.5 s, so only the held half second
		// may count. The side decal moves 0.5 along z, gains 0.5 scale on x and z and turns 30
		// degrees, which is 60 degrees a second. The top decal moves 0.5 along x and its z scale
		// drops from 1 to 0.5.
		Input.SetKey(KeyCode.L, true);
		side.scaleUpStart();
		side.RotateLeftStart();
		top.scaleDownStart();
		Host.Run(0.5f);
		Input.SetKey(KeyCode.L, false);
		side.scaleUpEnd();
		side.RotateLeftEnd();
		top.scaleDownEnd();
		Host.Run(0.5f);
		Transform s = side.projector.transform, t = top.projector.transform;
		Near(new Vector3(0, 0, 0.5f), s.position);
		Near(new Vector3(1.5f, 1, 1.5f), s.localScale);
		Assert.Equal(30f, s.eulerAngles.y, 2);
		// The side updater must hold the projector's latest scale.
		Near(s.localScale, side.decalUpdater.lastScale);
		Near(new Vector3(0.5f, 0, 0), t.position);
		Near(new Vector3(1, 1, 0.5f), t.localScale);
	}

	[Fact]
	public void Purchased_decals_are_saved_the_side_one_mirrored_and_each_restored_under_its_own_keys_on_the_next_launch()
	{
		TopDecalMover top = Top();
		SideDecalMover side = Side();
		Host.Step();
		top.projector.transform.localPosition = new Vector3(0, 2, 0);
		top.PurchaseDecal();
		Transform p = side.projector.transform;
		p.localPosition = new Vector3(0.2f, 0.5f, 1);
		p.eulerAngles = new Vector3(0, 30, 0);
		p.localScale = new Vector3(2, 1, 3);
		side.PurchaseDecal();
		// The mirror keeps its own x of -1 but takes y and z, turns the other way (30 becomes
		// 330), and negates its x scale (2 becomes -2).
		void Posed(SideDecalMover s)
		{
			Transform t = s.projector.transform, m = s.symmetryProjector.transform;
			Near(new Vector3(0.2f, 0.5f, 1), t.localPosition);
			Assert.Equal(30f, t.eulerAngles.y, 2);
			Near(new Vector3(2, 1, 3), t.localScale);
			Near(new Vector3(-1, 0.5f, 1), m.localPosition);
			Assert.Equal(330f, m.eulerAngles.y, 2);
			Near(new Vector3(-2, 1, 3), m.localScale);
			Near(m.localScale, s.symmetryDecalUpdater.lastScale);
		}
		Posed(side);

		// Unity saves PlayerPrefs on quit, so the purchases are stored before the reset.
		Application.Quit();
		Host.Reset();	// the next launch, with PlayerPrefs as saved
		// Side is built before Top this time, the reverse of the first launch, so each decal must
		// find its pose under its own keys rather than by creation order.
		side = Side();
		Transform top2 = Top().projector.transform;
		Host.Step();
		Posed(side);
		Near(new Vector3(0, 2, 0), top2.localPosition);
		// The top decal's scale was never changed, so a scale of one comes back.
		Near(Vector3.one, top2.localScale);
	}

	[Fact]
	public void Mesh_combine_bakes_the_parts_into_one_mesh_then_hides_or_destroys_them()
	{
		var props = new GameObject("Props");
		// Part a sits at (1,0,0) with vertex zero and b at (0,2,0) with vertex up, so the combined
		// vertices are (1,0,0) and (0,3,0). The third part, whose renderer is disabled, must be
		// left out.
		MeshFilter a = Part(props.transform, new Vector3(1, 0, 0), Vector3.zero), b = Part(props.transform, new Vector3(0, 2, 0), Vector3.up);
		Part(props.transform, Vector3.zero, Vector3.zero).GetComponent<Renderer>().enabled = false;
		props.AddComponent<RuntimeSimpleMeshCombine>();
		MeshFilter combined = props.transform.Find("CombinedMesh").GetComponent<MeshFilter>();
		Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(0, 3, 0) }, combined.sharedMesh.vertices);
		Assert.Same(mat, combined.GetComponent<Renderer>().sharedMaterial);
		Assert.False(a.GetComponent<Renderer>().enabled || b.GetComponent<Renderer>().enabled);

		// The fed combine takes only the listed meshes. With destroyBaseMeshes set the part is
		// destroyed, so c compares as false.
		MeshFilter c = Part(null, new Vector3(0, 0, 3), Vector3.zero);
		var fed = Add<RuntimeSimpleFedMeshCombine>(f => { f.meshes = new[] { c }; f.destroyBaseMeshes = true; });
		Assert.Equal(new[] { new Vector3(0, 0, 3) }, fed.transform.Find("CombinedMesh").GetComponent<MeshFilter>().sharedMesh.vertices);
		Assert.False(c);
	}

	[Fact]
	public void Undoing_a_combine_shows_the_parts_again_and_drops_the_combined_mesh()
	{
		var props = new GameObject("Props");
		MeshFilter a = Part(props.transform, Vector3.zero, Vector3.zero), c = Part(null, Vector3.zero, Vector3.zero);
		// Undo runs right after each combine, leaving both parts rendered and no CombinedMesh
		// child.
		props.AddComponent<RuntimeSimpleMeshCombine>().UnCombineMeshes();
		var fed = Add<RuntimeSimpleFedMeshCombine>(f => f.meshes = new[] { c });
		fed.UnCombineMeshes();
		Assert.True(a.GetComponent<Renderer>().enabled && c.GetComponent<Renderer>().enabled);
		Assert.Null(props.transform.Find("CombinedMesh"));
		Assert.Null(fed.transform.Find("CombinedMesh"));
	}

	[Fact]
	public void Planar_projection_gives_top_and_side_texture_coordinates()
	{
		// From the top, the vertex (0.2,5,0.3) must give the UV (0.3,0.7); from the side,
		// (9,0.2,1) must give (0.7,0.3), each within 1e-5.
		MeshFilter top = Part(null, Vector3.zero, new Vector3(0.2f, 5, 0.3f)), side = Part(null, Vector3.zero, new Vector3(9, 0.2f, 1));
		top.gameObject.AddComponent<PlannerProjection>();
		side.gameObject.AddComponent<PlannerProjection>().isFromTop = false;
		Host.Step();
		Vector2 t = top.sharedMesh.uv[0], s = side.sharedMesh.uv[0];
		Assert.Equal(new[] { 0.3f, 0.7f, 0.7f, 0.3f }, new[] { t.x, t.y, s.x, s.y }, (x, y) => Math.Abs(x - y) < 1e-5f);
	}

	Mesh PaintAICar(string colour)
	{
		// The manager's list holds only the given colour, so that colour is the only possible
		// pick.
		new GameObject("CarManager").AddComponent<CarManager>().colors = new[] { colour };
		MeshFilter car = Part(null, Vector3.zero, Vector3.one);
		Mesh shared = car.sharedMesh;
		car.gameObject.AddComponent<RandomColorChoser>();
		Host.Step();
		// The shared mesh must stay uncoloured because the colours go on a mesh of the car's own.
		Assert.Empty(shared.colors32);
		return car.sharedMesh;
	}

	[Fact]
	public void AI_car_is_painted_in_the_car_managers_colour_on_its_own_mesh()
	{
		// ff9933 is read as hex pairs: ff is 255, 99 is 153 and 33 is 51, with alpha 255.
		Assert.Equal(new Color32(255, 153, 51, 255), PaintAICar("ff9933").colors32[0]);
	}

	[Fact]
	public void A_colour_string_not_hex_or_too_short_paints_the_AI_car_grey()
	{
		// Bad hex digits and a string of only four characters both give grey.
		Assert.Equal((Color32)Color.gray, PaintAICar("zz9933").colors32[0]);
		Assert.Equal((Color32)Color.gray, PaintAICar("ff99").colors32[0]);
	}

	[Fact]
	public void Textures_scroll_every_frame_or_every_tenth_of_a_second_after_two()
	{
		Part(null, Vector3.zero, Vector3.zero).gameObject.AddComponent<ScrollingUVs>();
		var m = new Material(mat);
		new GameObject("Sign").AddComponent<ScrollingUVsMat>().mat = m;
		// Through its part, the every-frame scroller moves mat's offset by 1 a second, to 3 after
		// 3 s. The stepped one starts after 2 s, and its ten tenth-of-a-second steps bring the
		// copy m to 1.
		Host.Run(3f);
		Assert.Equal(3f, mat.GetTextureOffset("_MainTex").x, 3);
		Assert.Equal(1f, m.GetTextureOffset("_MainTex").x, 4);
	}

	[Fact]
	public void Flickering_light_swings_intensity_between_min_and_max_each_interval()
	{
		new GameObject("Light").AddComponent<RedFlickeringLight>().currentShader = mat;
		// The readings fall at 0.75, 1.25 and 1.75 s, in the middle of each half-second interval:
		// minimum 0.5, then maximum 1.5, then 0.5 again.
		Host.Run(0.75f);
		foreach (float v in new[] { 0.5f, 1.5f, 0.5f })
		{
			Assert.Equal(v, mat.GetFloat("_Intensity"));
			Host.Run(0.5f);
		}
	}

	[Fact]
	public void Render_queues_are_set_on_an_own_copy_and_on_the_car_and_road_materials()
	{
		Renderer r = Part(null, Vector3.zero, Vector3.zero).GetComponent<Renderer>();
		r.gameObject.AddComponent<SetRenderQueue>().renderQueue = 3100;
		var order = new GameObject("Order").AddComponent<RenderOrder>();
		Material[] m = { order.carBody = new Material(mat), order.carShadow = new Material(mat), order.road = new Material(mat) };
		Host.Step();
		// SetRenderQueue puts 3100 on the renderer's own copy and leaves mat at 2000; RenderOrder
		// gives the car body 3001, the car shadow 3000 and the road 98.
		Assert.Equal(new[] { 3100, 2000, 3001, 3000, 98 }, new[] { r.sharedMaterial.renderQueue, mat.renderQueue, m[0].renderQueue, m[1].renderQueue, m[2].renderQueue });
	}

	[Fact]
	public void Oblique_projection_sets_the_main_cameras_vertical_skew()
	{
		var cam = new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		cam.gameObject.AddComponent<ModifyCameraProjection>().vertOblique = 0.4f;
		Host.Step();
		// The skew lands in row 1, column 2 of the projection matrix.
		Assert.Equal(0.4f, cam.projectionMatrix[1, 2]);
	}

	[Fact]
	public void Screen_is_set_to_three_quarters_of_its_size()
	{
		new GameObject("Screen").AddComponent<ScreenResolution>();
		// Three quarters of 1920 by 1080 is 1440 by 810.
		Assert.Equal((1440, 810), (Screen.width, Screen.height));
	}

	[Fact]
	public void Child_materials_are_rebound_to_the_shader_of_the_same_name()
	{
		var car = new GameObject("Car");
		Renderer r = Part(car.transform, Vector3.zero, Vector3.zero).GetComponent<Renderer>();
		car.AddComponent<ApplyShader>();
		// The part still has a Diffuse shader, but not the same Shader object mat was made with.
		Assert.NotSame(mat.shader, r.sharedMaterial.shader);
		Assert.Equal("Diffuse", r.sharedMaterial.shader.name);
	}

	[Fact]
	public void Prop_turns_about_its_up_axis_at_speed_degrees_a_second_in_HD()
	{
		var prop = new GameObject("Coin").AddComponent<RandomRotator>();
		prop.speed = 90;
		Host.Run(1f);
		// At 90 degrees a second, one second turns the prop to 90 on y.
		Assert.Equal(90f, prop.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void Track_colliders_get_road_grass_or_sand_by_name_the_later_match_winning()
	{
		var track = new GameObject("Track");
		PhysicMaterial[] m = { new PhysicMaterial("Road"), new PhysicMaterial("Grass"), new PhysicMaterial("Sand") };
		track.AddComponent<ApplyPhysicMaterials>().materials = m;
		var c = new MeshCollider[4];
		// Road 1 matches only Road, and RoadTile Grass matches Road and then Grass, so Grass wins.
		// Wall Sand gets Sand, and Tree matches nothing and keeps null.
		string[] names = { "Road 1", "RoadTile Grass", "Wall Sand", "Tree" };
		for (int i = 0; i < 4; i++)
		{
			c[i] = new GameObject(names[i]).AddComponent<MeshCollider>();
			c[i].transform.parent = track.transform;
		}
		Host.Step();
		Assert.Equal(new[] { m[0], m[1], m[2], null }, Array.ConvertAll(c, x => x.material));
	}

	/// <summary>
	/// Checks done first, then sleeps 10 ms before each step, giving background downloads time to
	/// finish; 500 frames wait roughly 5 s.
	/// </summary>
	static void RunUntil(Func<bool> done, int frames = 500)
	{
		for (int i = 0; i < frames && !done(); i++)
		{
			Thread.Sleep(10);
			Host.Step();
		}
	}

	[Fact]
	public void Asset_bundles_load_the_track_and_instantiate_the_car_once()
	{
		// The folders copy the bundle urls' paths. Track_1's bundle is an empty prefab, and
		// Mustang's is a prefab named Mustang.
		string dir = Path.Combine(Application.persistentDataPath, "server");
		Directory.CreateDirectory(Path.Combine(dir, "wpassetbundle"));
		Directory.CreateDirectory(Path.Combine(dir, "s", "sample"));
		File.WriteAllText(Path.Combine(dir, "wpassetbundle", "Track_1.unity3d"), "{}");
		File.WriteAllText(Path.Combine(dir, "s", "sample", "Mustang.iphone.unity3d"), "{\"name\":\"Mustang\"}");
		Environment.SetEnvironmentVariable("UNITY_WWW_HOST", new Uri(dir).AbsoluteUri);
		Application.LogCallback count = null;
		try
		{
			new GameObject("Ab").AddComponent<AbTest>();
			RunUntil(() => Application.loadedLevelName == "Track_1");
			Assert.Equal("Track_1", Application.loadedLevelName);

			var text = new GameObject("Progress").AddComponent<GUIText>();
			new GameObject("Sample").AddComponent<AssetBundleSample>().guitext = text;
			RunUntil(() => GameObject.Find("Mustang(Clone)"));
			Assert.NotNull(GameObject.Find("Mustang(Clone)"));
			// One more step lets the sample clear its progress text after the download.
			Host.Step();
			Assert.Equal("", text.text);

			// After a reset, a new sample must neither instantiate the car again within 50 frames
			// nor log an exception.
			Host.Reset();
			int thrown = 0;
			count = (message, stack, type) => { if (type == LogType.Exception) thrown++; };
			Application.logMessageReceived += count;
			new GameObject("Sample").AddComponent<AssetBundleSample>().guitext = text;
			RunUntil(() => GameObject.Find("Mustang(Clone)"), 50);
			Assert.Null(GameObject.Find("Mustang(Clone)"));
			Assert.Equal(0, thrown);
		}
		finally
		{
			// The host variable and the log handler are removed even when an assertion fails, so
			// later downloads use their own urls.
			Environment.SetEnvironmentVariable("UNITY_WWW_HOST", null);
			Application.logMessageReceived -= count;
		}
	}
}

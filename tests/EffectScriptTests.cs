/*
 * Checks small effect behaviours: effect placement and camera shake, animation speed, timed
 * destruction, and steady movement and turning. The constructor fixes game time at 0.1 s per
 * frame, and Dispose puts real time back, so frame counts stand for exact durations. Prefab builds
 * a GameObject the way a battle scene receives it, from a bundle and outside the scene.
 */
using System.IO;
using System.IO.Compression;
using UnityEngine;
using Xunit;

namespace Pal.Tests
{
	public class EffectScriptTests : EngineTest
	{
		/// <summary>
		/// At 10 frames per second, 1 s is 10 frames and 5 s is 50.
		/// </summary>
		public EffectScriptTests() { Time.captureFramerate = 10; }

		public override void Dispose()
		{
			Time.captureFramerate = 0;
			base.Dispose();
		}

		// A prefab as the battle scenes get it, from a bundle: not in the scene, no Awake.
		static GameObject Prefab(string json)
		{
			// AssetBundle.LoadFromMemory here takes a zip archive whose entry holds the prefab as
			// JSON.
			var zip = new MemoryStream();
			// Disposing the archive writes its central directory, so the bytes are taken only
			// after the using block. leaveOpen keeps the stream from being closed with it.
			using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
			using (var writer = new StreamWriter(archive.CreateEntry("spark.prefab").Open()))
				writer.Write(json);
			return AssetBundle.LoadFromMemory(zip.ToArray()).LoadAsset<GameObject>("spark.prefab");
		}

		static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual); }

		static Animation Animated(GameObject go, params string[] clips)
		{
			var animation = go.AddComponent<Animation>();
			foreach (string clip in clips) animation.AddClip(new AnimationClip(), clip);
			return animation;
		}

		[Fact]
		public void AnimEventPutsACopyOfTheEffectAtTheObjectAndShakesTheCamera()
		{
			var shake = Animated(new GameObject("MCamera"), "Idle", "Shake");
			var hero = new GameObject("Hero");
			hero.transform.position = new Vector3(1, 2, 3);
			hero.transform.rotation = Quaternion.Euler(0, 90, 0);
			var events = hero.AddComponent<AnimEvent>();
			events.MCamera = shake.gameObject;

			events.InsEff(Prefab("{ \"name\": \"Spark\" }"));
			// The copy carries Instantiate's "(Clone)" suffix, which is how it is found.
			Transform spark = GameObject.Find("Spark(Clone)").transform;
			Near(hero.transform.position, spark.position);
			Near(new Vector3(0, 90, 0), spark.eulerAngles);

			events.CameraShake("Shake");
			Assert.True(shake.IsPlaying("Shake"));
			Assert.False(shake.IsPlaying("Idle"));
		}

		[Fact]
		public void AnimSpeedPlaysEveryStateAtOnePointOneFiveOnStart()
		{
			var go = new GameObject("Monster");
			var animation = Animated(go, "Attack", "Die");
			go.AddComponent<AnimSpeed>();
			EngineLoop.Step();
			Assert.Equal(new[] { 1.15f, 1.15f }, new[] { animation["Attack"].speed, animation["Die"].speed });
		}

		[Fact]
		public void DestroyTimeDestroysAfterFiveSecondsOrThePrefabsTime()
		{
			var go = new GameObject("Effect");
			go.AddComponent<DestroyTime>();
			// With no time set, the default 5 s takes 50 frames. A prefab whose fields set time to
			// 0.5 is gone after 5 frames.
			Assert.Equal(50, EngineLoop.RunUntil(() => go == null, 100));

			var copy = Object.Instantiate(Prefab("{ \"name\": \"Spark\", \"components\": [ { \"type\": \"DestroyTime\", \"fields\": { \"time\": 0.5 } } ] }"));
			Assert.Equal(5, EngineLoop.RunUntil(() => copy == null, 100));
		}

		[Fact]
		public void CameraMoveGoesAlongZBySpeedWhileSwitchedOn()
		{
			var move = new GameObject("MCamera").AddComponent<cameraMove>();
			EngineLoop.RunUntil(() => false, 10);
			// Ten frames are 1 s, so the camera moves 1.3 units along z per second while
			// switchMove is on. Afterwards it stays put.
			Near(new Vector3(0, 0, 1.3f), move.transform.position);

			move.switchMove = false;
			EngineLoop.RunUntil(() => false, 10);
			Near(new Vector3(0, 0, 1.3f), move.transform.position);
		}

		[Fact]
		public void EffectMoveMovesInItsOwnAxesAndTurnsOnlyWhenTold()
		{
			var mover = new GameObject("Trap").AddComponent<EffectMove>();
			mover.transform.rotation = Quaternion.Euler(0, 90, 0);
			mover.x = 1;
			mover.z = 2;
			var turner = new GameObject("Blade").AddComponent<EffectMove>();
			turner.ry = 45;
			EngineLoop.RunUntil(() => false, 10);
			// The mover is turned 90 degrees about y, so its local x of 1 goes to world -z and its
			// local z of 2 goes to world +x. After 1 s that gives (2, 0, -1). Only ry turns an
			// object, so the turner reaches 45 degrees and the mover keeps its 90.
			Near(new Vector3(2, 0, -1), mover.transform.position);
			Near(new Vector3(0, 90, 0), mover.transform.eulerAngles);
			Near(new Vector3(0, 45, 0), turner.transform.eulerAngles);
		}
	}
}

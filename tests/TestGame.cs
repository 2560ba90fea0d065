using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in's state is static: the tests run one at a time, each from a fresh engine and its own data folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class TestGame : IDisposable {
	/// <summary>
	/// Each test gets its own folder under the temp path, so saved data never carries over between
	/// tests.
	/// </summary>
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "program-tests", Guid.NewGuid().ToString("N"));

	protected TestGame() {
		// Reset comes first so nothing from an earlier test survives. The current directory moves
		// too, so relative paths land in this test's folder.
		Engine.Reset();
		Directory.CreateDirectory(dataPath);
		Directory.SetCurrentDirectory(dataPath);
		Engine.PersistentDataPath = dataPath;
		Engine.SceneBuilder = Scenes.Build;
	}

	public void Dispose() {
		Engine.Reset();
	}

	// Starts a scene as the start does: the scene, then its start-up second.
	protected void Start(string scene = Scenes.LOADER) {
		Engine.Start(scene);
		Engine.Run(1f);
	}

	// One step of the start: the keys, then a second of frames.
	protected void Step(params KeyCode[] keys) {
		Engine.Press(keys);
		Engine.Run(1f);
	}

	// From the loader to the map, ready for input.
	protected void StartMap() {
		Start();
		Step(KeyCode.Return);
		Step();
		Assert.Equal(MapGenerator.MapState.Interactive, MapGenerator.Instance.State);
	}

	protected static string ScreenText() {
		return string.Join("\n", Program.Screen());
	}

	protected static T Private<T>(object target, string field) {
		// A wrong field name throws, because GetField returns null.
		return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
	}

	protected static object Call(object target, string method, params object[] args) {
		return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
	}
}

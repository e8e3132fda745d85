using System;
using System.IO;
using UnityEngine;
using CrazyTowerDatabase;
using Xunit;

// Shared test start: a fresh save folder and the tower scene as the host builds it.
public static class TestGame
{
	// Points GAME_DATA_PATH at a new empty temp folder and returns it.
	public static string NewDataPath()
	{
		string path = Path.Combine( Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString( "N" ) );
		Directory.CreateDirectory( path );
		Environment.SetEnvironmentVariable( "GAME_DATA_PATH", path );
		DatabaseFactory.CloseDatabase();
		DatabaseFactory.CloseFriendDatabase();
		return path;
	}

	// Host.Reset(), level 4 built through TowerScene, two frames run (the first runs the Starts,
	// the second CrazyTower's restore of residents and events).
	public static void Start()
	{
		Host.Reset();
		DatabaseFactory.CloseDatabase();
		DatabaseFactory.CloseFriendDatabase();
		TowerScene.Register();
		Host.LoadLevel( 4 );
		Host.Frame();
		Host.Frame();
	}

	// Taps the control at the scene path (it must take the tap), then runs that much game time.
	public static void Tap( string path, float seconds )
	{
		Assert.True( EZInput.Tap( GameObject.Find( path ) ), path );
		Host.Run( seconds );
	}
}

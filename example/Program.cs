using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The host: builds the tower (level 4), runs frames and reads commands from standard input:
// tap PATH | wait SECONDS | show PATH | drag DY | menu NAME ID [AVATAR] | send PATH METHOD [ARGS] | quit
// (PATH may name the n-th of same-named children as Name#n, counting from 0)
public static class Program
{
	static string marquee = string.Empty;

	public static void Main()
	{
		TowerScene.Register();
		Host.LoadLevel( TowerScene.Level );
		Frames( 2 );
		string line;
		while( ( line = Console.ReadLine() ) != null ) {
			string[] args = line.Split( new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries );
			if( args.Length == 0 || args[0].StartsWith( "#" ) ) {
				continue;
			}
			Console.WriteLine( "> " + line );
			if( args[0] == "quit" ) {
				break;
			}
			try {
				Run( args );
			}
			catch( Exception e ) {
				Console.WriteLine( "Error: " + ( e is TargetInvocationException && e.InnerException != null ? e.InnerException : e ) );
			}
		}
	}

	static void Run(string[] args)
	{
		switch( args[0] ) {
			case "tap":
				GameObject target = Find( args[1] );
				if( target != null && !EZInput.Tap( target ) ) {
					Console.WriteLine( "not tappable: " + args[1] );
				}
				Frames( 1 );
				break;
			case "wait":
				Frames( Math.Max( 1, (int)Math.Ceiling( float.Parse( args[1], CultureInfo.InvariantCulture ) / Host.FrameTime - 1e-3 ) ) );
				break;
			case "show":
				if( args[1] == "/" ) {
					foreach( GameObject sceneRoot in Host.SceneRoots ) {
						Console.WriteLine( sceneRoot.name + ( Camera.main != null && sceneRoot == Camera.main.gameObject ? " y=" + sceneRoot.transform.position.y.ToString( "0.00", CultureInfo.InvariantCulture ) : string.Empty ) );
					}
					break;
				}
				GameObject shown = Find( args[1] );
				if( shown != null ) {
					Show( shown, string.Empty );
				}
				break;
			case "drag":
				EntranceScene.Drag( float.Parse( args[1], CultureInfo.InvariantCulture ) );
				Frames( 1 );
				break;
			case "menu":
				UIController.Instance.AvatarId = args.Length > 3 ? args[3] : UIController.Instance.AvatarId;
				UIController.Instance.CallMenu( args[1], args.Length > 2 ? int.Parse( args[2] ) : 0, true, false, true );
				Frames( 1 );
				break;
			case "send":
				GameObject receiver = Find( args[1] );
				if( receiver != null ) {
					Send( receiver, args[2], args.Skip( 3 ).ToArray() );
				}
				Frames( 1 );
				break;
			default:
				Console.WriteLine( "unknown command: " + args[0] );
				break;
		}
	}

	// a scene path; "Name#2" in it is the third child of that name (list items share one name)
	static GameObject Find(string path)
	{
		GameObject go = path.Contains( "#" ) ? FindIndexed( path ) : GameObject.Find( path );
		if( go == null ) {
			Console.WriteLine( "no object: " + path );
		}
		return go;
	}

	static GameObject FindIndexed(string path)
	{
		string[] parts = path.TrimStart( '/' ).Split( '/' );
		GameObject go = GameObject.Find( "/" + parts[0] );
		for( int i = 1; i < parts.Length && go != null; i++ ) {
			string[] nameIndex = parts[i].Split( '#' );
			int index = nameIndex.Length > 1 ? int.Parse( nameIndex[1] ) : 0;
			go = go.transform.Cast<Transform>().Where( t => t.name == nameIndex[0] ).Select( t => t.gameObject ).ElementAtOrDefault( index );
		}
		return go;
	}

	// frames, printing the marquee when it changes
	static void Frames(int count)
	{
		for( int i = 0; i < count; i++ ) {
			Host.Frame();
			UIController ui = UIController.Instance;
			if( ui != null && ui.marqueeLabel != null && ui.marqueeLabel.Text != marquee ) {
				marquee = ui.marqueeLabel.Text;
				Console.WriteLine( "MARQUEE: " + marquee );
			}
		}
	}

	// texts and sprite names of the shown objects under go
	static void Show(GameObject go, string indent)
	{
		if( !go.active ) {
			return;
		}
		string line = indent + go.name;
		SpriteText label = go.GetComponent<SpriteText>();
		if( label != null && !label.IsHidden() ) {
			line += " \"" + label.Text + "\"";
		}
		tk2dSprite sprite = go.GetComponent<tk2dSprite>();
		if( sprite != null && !sprite.IsHidden() && !string.IsNullOrEmpty( sprite.CurrentSpriteName ) && ( go.renderer == null || go.renderer.enabled ) ) {
			line += " [" + sprite.CurrentSpriteName + "]";
			if( !sprite.color.Equals( Color.white ) ) {
				line += " " + sprite.color;
			}
		}
		UIButton button = go.GetComponent<UIButton>();
		if( button != null && ( button.IsHidden() || !button.controlIsEnabled ) ) {
			line += " (off)";
		}
		Console.WriteLine( line );
		foreach( Transform child in go.transform ) {
			Show( child.gameObject, indent + "  " );
		}
	}

	// calls METHOD (any visibility, static too) on the first component that has it with as many
	// parameters as arguments; an IEnumerator result runs as a coroutine of that component
	static void Send(GameObject go, string method, string[] values)
	{
		foreach( Component c in go.GetComponentsInChildren<Component>( true ).Where( x => x.gameObject == go ) ) {
			for( Type type = c.GetType(); type != null; type = type.BaseType ) {
				MethodInfo info = type.GetMethods( BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly )
					.FirstOrDefault( m => m.Name == method && m.GetParameters().Length == values.Length );
				if( info == null ) {
					continue;
				}
				object[] parameters = info.GetParameters().Select( ( p, i ) => Convert.ChangeType( values[i], p.ParameterType, CultureInfo.InvariantCulture ) ).ToArray();
				object result = info.Invoke( info.IsStatic ? null : c, parameters );
				if( result is IEnumerator routine && c is MonoBehaviour mb ) {
					mb.StartCoroutine( routine );
				}
				else if( result != null ) {
					Console.WriteLine( method + " = " + result );
				}
				return;
			}
		}
		Console.WriteLine( "no method " + method + " on " + go.name );
	}
}

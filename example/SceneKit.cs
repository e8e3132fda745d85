using UnityEngine;

// Small helpers the scene builders share: named children, labels, buttons, sprites.
public static class SceneKit
{
	// A new object named name under parent (parent null: a scene root).
	public static GameObject Child( GameObject parent, string name )
	{
		GameObject go = new GameObject( name );
		if( parent != null ) {
			go.transform.parent = parent.transform;
		}
		return go;
	}

	// The object at path "A/B/C" under parent, creating the missing parts.
	public static GameObject Path( GameObject parent, string path )
	{
		GameObject current = parent;
		foreach( string part in path.Split( '/' ) ) {
			Transform found = current != null ? current.transform.Find( part ) : null;
			current = found != null ? found.gameObject : Child( current, part );
		}
		return current;
	}

	// A child (or path) holding a new component T.
	public static T Add<T>( GameObject parent, string path ) where T : Component
	{
		return Path( parent, path ).AddComponent<T>();
	}

	public static SpriteText Label( GameObject parent, string path, string text = "" )
	{
		SpriteText label = Add<SpriteText>( parent, path );
		label.Text = text;
		return label;
	}

	// A button at path with a "control_text" label child; script/method are its callback.
	public static UIButton Button( GameObject parent, string path, MonoBehaviour script = null, string method = null, string text = "" )
	{
		UIButton button = Add<UIButton>( parent, path );
		button.scriptWithMethodToInvoke = script;
		button.methodToInvoke = method;
		button.spriteText = Label( button.gameObject, "control_text", text );
		return button;
	}

	public static tk2dSprite Sprite( GameObject parent, string path )
	{
		return Add<tk2dSprite>( parent, path );
	}

	// A menu panel named name under /UIController (ui), with its UIPanel.
	public static GameObject Panel( GameObject ui, string name )
	{
		GameObject panel = Child( ui, name );
		panel.AddComponent<UIPanel>();
		return panel;
	}

	// A sound by name (no sound device: the name is what the sound log shows).
	public static AudioClip Clip( string name )
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}
}

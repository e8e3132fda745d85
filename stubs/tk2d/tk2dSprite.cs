// Stand-in for 2D Toolkit's sprite classes: tk2dSprite, tk2dAnimatedSprite, tk2dSpriteAnimationClip,
// tk2dSpriteAnimationFrame and tk2dSpriteCollectionData. Sprite ids are one global id per name,
// so the shown sprite's name can be read back (CurrentSpriteName).
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData : Object
{
	public tk2dSpriteCollectionData() { }
	public tk2dSpriteCollectionData(string collectionName) { name = collectionName; }
}

public class tk2dSprite : MonoBehaviour
{
	static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
	// id 0 is the unset sprite; names get ids from 1 on
	static readonly List<string> names = new List<string> { null };

	public Color color = Color.white;
	public float meshWidth = 1f;
	public float meshHeight = 1f;
	[SerializeField] int _spriteId;
	[SerializeField] bool hidden;

	public int spriteId { get { return _spriteId; } set { _spriteId = value; } }

	// Name of the sprite shown, or null when no name gave its id.
	public string CurrentSpriteName
	{
		get { lock (ids) { return _spriteId >= 0 && _spriteId < names.Count ? names[_spriteId] : null; } }
	}

	public int GetSpriteIdByName(string name)
	{
		lock (ids)
		{
			int id;
			if (!ids.TryGetValue(name, out id))
			{
				id = names.Count;
				ids[name] = id;
				names.Add(name);
			}
			return id;
		}
	}

	public void SwitchCollectionAndSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		_spriteId = newSpriteId;
	}

	public void Hide(bool isHidden) { hidden = isHidden; }
	public bool IsHidden() { return hidden; }
	public void GetMeshSize(ref float width, ref float height) { width = meshWidth; height = meshHeight; }
}

public class tk2dSpriteAnimationClip
{
	public string name;
}

public class tk2dSpriteAnimationFrame
{
	public int eventInt;
}

// Play(clip) records the clip; eventTime seconds of game time later the clip's event frame
// is reached and animationEventDelegate fires once.
public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum);

	[System.NonSerialized] public AnimationEventDelegate animationEventDelegate;
	public float eventTime = 0.5f;
	[System.NonSerialized] public tk2dSpriteAnimationClip CurrentClip;
	[System.NonSerialized] bool waitingEvent;
	[System.NonSerialized] float clipTime;

	public void Play(string name)
	{
		CurrentClip = new tk2dSpriteAnimationClip();
		CurrentClip.name = name;
		clipTime = 0f;
		waitingEvent = true;
	}

	void Update()
	{
		if (!waitingEvent) return;
		clipTime += Time.deltaTime;
		if (clipTime < eventTime) return;
		waitingEvent = false;
		if (animationEventDelegate != null)
			animationEventDelegate(this, CurrentClip, new tk2dSpriteAnimationFrame(), 0);
	}
}

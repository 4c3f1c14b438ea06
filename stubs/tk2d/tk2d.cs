// Stand-in for 2D Toolkit (tk2d sprites, camera, animator): not the real library; keeps state so the game's code runs.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

// No sprite collection here: SetSprite makes the named definition the current one.
public class tk2dBaseSprite : MonoBehaviour
{
	tk2dSpriteDefinition current;
	public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
	public Vector3 scale { get; set; } = new Vector3(1f, 1f, 1f);

	public bool SetSprite(string spriteName)
	{
		if (string.IsNullOrEmpty(spriteName)) return false;
		current = new tk2dSpriteDefinition { name = spriteName };
		return true;
	}

	public tk2dSpriteDefinition GetCurrentSpriteDef() { return current; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite { }

public class tk2dCamera : MonoBehaviour { }

public class tk2dSpriteAnimator : MonoBehaviour { }

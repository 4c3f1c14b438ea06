// Stand-in for Unity's engine (UnityEngine): the inspector and editor attributes the game's code carries. Not Unity; just enough to run the game's own code.
using System;

namespace UnityEngine
{
	// Marks a private field as stored data (Resources.Load fills it).
	public sealed class SerializeField : Attribute { }

	public sealed class HideInInspector : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }

	public sealed class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }

	public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
	public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	public sealed class MultilineAttribute : Attribute { }
	public sealed class TextAreaAttribute : Attribute { }
}

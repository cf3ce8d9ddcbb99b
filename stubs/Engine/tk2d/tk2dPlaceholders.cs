// Stand-in for the tk2d toolkit's place in placeholder art: a placeholder object answers
// GetComponent for a tk2d sprite, animator, animation library or sprite collection with a new
// blank component, as the toolkit's components would sit on the real prefab.
using System.Runtime.CompilerServices;
using UnityEngine;

internal static class tk2dPlaceholders
{
#pragma warning disable CA2255 // the engine registers its toolkits when it loads
	[ModuleInitializer]
#pragma warning restore CA2255
	internal static void Register()
	{
		Placeholder.AutoComponentTypes.Add(t => typeof(tk2dBaseSprite).IsAssignableFrom(t)
			|| t == typeof(tk2dSpriteAnimator) || t == typeof(tk2dSpriteAnimation) || t == typeof(tk2dSpriteCollectionData));
	}
}

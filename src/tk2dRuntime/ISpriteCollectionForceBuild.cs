/*
 * Lets a component report whether it uses a given tk2dSpriteCollectionData, and exposes
 * ForceBuild.
 */
namespace tk2dRuntime
{
	public interface ISpriteCollectionForceBuild
	{
		bool UsesSpriteCollection(tk2dSpriteCollectionData spriteCollection);
		void ForceBuild();
	}
}

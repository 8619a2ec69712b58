/*
 * Base for pooled level pieces that hook their reset callbacks into a LevelContent.
 */
using UnityEngine;

public abstract class ContentElement : Poolable
{
	public virtual void DoReset() { }

	public abstract void RegisterActionMethods(LevelContent levelContent);
	public abstract void UnregisterActionMethods(LevelContent levelContent);
}

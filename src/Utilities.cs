/*
 * Static helpers and extension methods. They cover linear remapping for floats and ints, a cubic
 * Bezier point, an Animator parameter lookup, a downward ground raycast, world-to-canvas
 * projection, and conversions between Microfig, CharacterName, SuperHero and Villain. The
 * conversions are switches that return a None value for inputs they do not list. Of these, only
 * ConvertCharacterToSuperHero and ConvertCharacterToVillain log an error when that happens.
 */
using UnityEngine;
using System;

public static class Utilities
{
	public static float Remap(this float value, float from1, float to1, float from2, float to2)
	{
		// Example: 5 mapped from 0..10 to 100..200 gives (5 - 0) / (10 - 0) * 100 + 100 = 150.
		// Values outside the source range extrapolate, and equal from1 and to1 give infinity or
		// NaN.
		return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}

    public static int Remap(this int value, int from1, int to1, int from2, int to2)
    {
        // Multiplies before dividing, so integer truncation happens once at the end. For example,
        // 5 from 0..10 to 0..3 gives 5 * 3 / 10 = 1. Equal from1 and to1 throw
        // DivideByZeroException.
        return (value - from1) * (to2 - from2) / (to1 - from1) + from2;
    }

    public static Vector3 BezierCurve(Vector3 s, Vector3 st, Vector3 et, Vector3 e, float t)
    {
           // Expanded polynomial form of (1-t)^3 s + 3(1-t)^2 t st + 3(1-t) t^2 et + t^3 e, so t =
           // 0 returns s and t = 1 returns e.
           return (-s + 3f * (st - et) + e) * t * t * t
               + 3f * (s + et - 2f * st) * t * t
               + 3f * (st - s) * t
               + s;
    }

    public static bool ContainsParam(this Animator _Anim, string _ParamName)
    {
        // Scans every parameter linearly by exact, case-sensitive name.
        foreach (AnimatorControllerParameter param in _Anim.parameters)
            if (param.name == _ParamName) return true;
        return false;
    }

    /// <summary>
    /// Casts a ray of the given length straight down from the transform onto the given layer.
    /// </summary>
    public static bool IsGrounded(this Transform transform, float distance, int layer)
    {
        // layer is a layer index turned into a one-bit mask. For example, layer 8 becomes mask
        // 256.
        return Physics.Raycast(transform.position, Vector3.down, distance, 1 << layer);
    }

    /// <summary>
    /// Turns a world point seen by camera into a position on this canvas, measured from its centre.
    /// </summary>
    public static Vector3 WorldToCanvasPosition(this RectTransform canvas, Camera camera, Vector3 worldPoint)
    {
        Vector3 viewport = camera.WorldToViewportPoint(worldPoint);
        // Viewport coordinates run from 0 to 1, so subtracting 0.5 centres them. For example,
        // viewport (0.75, 0.5) on an 800 by 600 canvas gives (200, 0), and z is always 0.
        return new Vector3((viewport.x - 0.5f) * canvas.sizeDelta.x, (viewport.y - 0.5f) * canvas.sizeDelta.y, 0f);
    }

	public static CharacterName ConvertMicroFigTo(Microfig fig)
	{
		// Any Microfig not listed, including None, returns CharacterName.None.
		CharacterName characterName = CharacterName.None;
		switch (fig)
		{
			case Microfig.Batman:
				characterName = CharacterName.Batman;
				break;
			case Microfig.Robin:
				characterName = CharacterName.Robin;
				break;
			case Microfig.TheFlash:
				characterName = CharacterName.TheFlash;
				break;
			case Microfig.Bane:
				characterName = CharacterName.Bane;
				break;
			case Microfig.Catwoman:
				characterName = CharacterName.Catwoman;
				break;
            case Microfig.CptCold:
                characterName = CharacterName.CptCold;
				break;
		}

		return characterName;
	}

	public static Microfig ConvertCharacterTo(CharacterName fig)
	{
		// The reverse of ConvertMicroFigTo for the same six names, and anything else returns
		// Microfig.None.
		Microfig microfig = Microfig.None;
		switch (fig)
		{
			case CharacterName.Batman:
				microfig = Microfig.Batman;
				break;
			case CharacterName.Robin:
				microfig = Microfig.Robin;
				break;
			case CharacterName.TheFlash:
				microfig = Microfig.TheFlash;
				break;
			case CharacterName.Bane:
				microfig = Microfig.Bane;
				break;
			case CharacterName.Catwoman:
				microfig = Microfig.Catwoman;
				break;
            case CharacterName.CptCold:
                microfig = Microfig.CptCold;
                break;
		}

		return microfig;
	}

	public static Microfig ConvertSuperHeroTo(SuperHero superHero)
	{
		// Only the three hero values map, and any other SuperHero yields Microfig.None.
		Microfig microfig = Microfig.None;
		switch (superHero)
		{
			case SuperHero.Batman:
			microfig = Microfig.Batman;
			break;
			case SuperHero.Robin:
			microfig = Microfig.Robin;
			break;
			case SuperHero.TheFlash:
			microfig = Microfig.TheFlash;
			break;
		}

		return microfig;
	}

	public static Microfig ConvertVillainTo(Villain villain)
	{
		// Only the three villain values map, and any other Villain yields Microfig.None.
		Microfig microfig = Microfig.None;
		switch (villain)
		{
			case Villain.Bane:
			microfig = Microfig.Bane;
			break;
			case Villain.Catwoman:
			microfig = Microfig.Catwoman;
			break;
			case Villain.CptCold:
			microfig = Microfig.CptCold;
			break;
		}

		return microfig;
	}

    /// <summary>
    /// An extension on SuperHero that shares the ConvertCharacterTo name with the overloads taking
    /// a CharacterName or a Villain.
    /// </summary>
    public static CharacterName ConvertCharacterTo (this SuperHero heroCharacter)
    {
		CharacterName convertedCharacter = CharacterName.None;

        switch (heroCharacter)
        {
            case SuperHero.Batman:
				convertedCharacter = CharacterName.Batman;
                break;
            case SuperHero.Robin:
                convertedCharacter = CharacterName.Robin;
                break;
            case SuperHero.TheFlash:
                convertedCharacter = CharacterName.TheFlash;
                break;
        }

        return convertedCharacter;
    }
	
	public static CharacterName ConvertCharacterTo (this Villain villainCharacter)
    {
		CharacterName convertedCharacter = CharacterName.None;

		switch (villainCharacter)
		{
			case Villain.Bane:
			convertedCharacter = CharacterName.Bane;
			break;
			case Villain.Catwoman:
			convertedCharacter = CharacterName.Catwoman;
			break;
			case Villain.CptCold:
            convertedCharacter = CharacterName.CptCold;
			break;
		}

        return convertedCharacter;
    }

    /// <summary>
    /// index is cast to SuperHero or Villain depending on type. Any other type, or an index that
    /// matches no case, returns Microfig.None.
    /// </summary>
    public static Microfig ConvertCharacterTo(Type type, int index)
    {
        Microfig microfig = Microfig.None;

        if (type == typeof(SuperHero))
        {
            // The cast accepts any int, even one with no named value, which then falls through the
            // switch.
            SuperHero miniTab = (SuperHero)index;

            switch (miniTab)
            {
                case SuperHero.None:
                    microfig = Microfig.None;
                    break;
                case SuperHero.Batman:
                    microfig = Microfig.Batman;
                    break;
                case SuperHero.Robin:
                    microfig = Microfig.Robin;
                    break;
                case SuperHero.TheFlash:
                    microfig = Microfig.TheFlash;
                    break;
            }
        }
        else if (type == typeof(Villain))
        {
            Villain miniTab = (Villain)index;

            switch (miniTab)
            {
                case Villain.None:
                    microfig = Microfig.None;
                    break;
                case Villain.Bane:
                    microfig = Microfig.Bane;
                    break;
                case Villain.Catwoman:
                    microfig = Microfig.Catwoman;
                    break;
                case Villain.CptCold:
                    microfig = Microfig.CptCold;
                    break;
            }
        }

        return microfig;
    }

	

    public static SuperHero ConvertCharacterToSuperHero(CharacterName characterName)
    {
        switch (characterName)
        {
            case CharacterName.Batman:
                return SuperHero.Batman;
            case CharacterName.Robin:
                return SuperHero.Robin;
            case CharacterName.TheFlash:
                return SuperHero.TheFlash;
            default:
                // IsCharacterSuperHero lists the same three names, so a true result from it means
                // this method will not reach the error branch.
                Debug.LogError("Cannot return Super hero for character name: " + characterName);
                return SuperHero.None;
        }
    }

    public static Villain ConvertCharacterToVillain(CharacterName characterName)
    {
        switch (characterName)
        {
            case CharacterName.Bane:
                return Villain.Bane;
            case CharacterName.Catwoman:
                return Villain.Catwoman;
            case CharacterName.CptCold:
                return Villain.CptCold;
            default:
                // Heroes and None also land here, logging an error and returning Villain.None.
                Debug.LogError("Cannot return Villain for character name: " + characterName);
                return Villain.None;
        }
    }

    public static bool IsCharacterSuperHero(CharacterName characterName)
    {
        // Accepts exactly the three names that ConvertCharacterToSuperHero maps.
        switch (characterName)
        {
            case CharacterName.Batman:
                return true;
            case CharacterName.Robin:
                return true;
            case CharacterName.TheFlash:
                return true;
            default:
                return false;
        }
    }
}

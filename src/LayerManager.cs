/*
 * Named physics layer numbers, plus masks built as 1 << layer so queries hit only ground (8) or
 * path points (10).
 */
using UnityEngine;

public static class LayerManager 
{
	/// <summary>
	/// Layer constants
	/// </summary>
	public const int layerGround							= 8;
	public const int layerPathPoints					= 10;
	public const int layerOpponent 						= 11;
	public const int layerThrowableObject				= 12;
	public const int layerPlayer 						= 20;
	public const int layerPassiveObstacles				= 21;

	//Layer masks

	public static LayerMask layerMaskGround 			= 1 << 8;
	public static LayerMask layerMaskPathPoints			= 1 << 10;
}

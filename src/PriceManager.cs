/*
 * Scene singleton that holds per-bling prices set in the inspector and returns them by Bling
 * value.
 */
using UnityEngine;

public class PriceManager : MonoBehaviour
{
	private static PriceManager instance;

	public static PriceManager Instance { get { return instance; } }

    [SerializeField]
    private int ballPitPrice;
	[SerializeField]
	private int discoBallPrice;
	[SerializeField]
	private int discoFloorPrice;
	[SerializeField]
	private int hamsterWheelPrice;

	private void Awake()
	{
		// A second instance destroys its own GameObject, so the first one stays as Instance.
		if(instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;
		}
	}

    public int GetBlingPrice(Bling bling)
    {
        switch(bling)
        {
            case Bling.BallPit:
                return ballPitPrice;
            case Bling.DiscoBall:
                return discoBallPrice;
            case Bling.DiscoFloor:
                return discoFloorPrice;
            case Bling.HamsterWheel:
                return hamsterWheelPrice;
            // Any Bling value without a case returns int.MaxValue.
            default:
                return int.MaxValue;
        }
    }
}

/*
 * Disco ball bling that adds one thing to the base behaviour: its mesh takes the unlocked or
 * locked material at setup and again after a purchase.
 */
using UnityEngine;
using PathologicalGames;

public class LairDiscoBallController : LairBlingController {
    [SerializeField] GameObject discoBallObj;

    protected override Bling blingType { get { return Bling.DiscoBall; } }

    public override void OnInit()
    {
        base.OnInit();
        discoBallObj.GetComponent<MeshRenderer>().material = UnlockManager.Instance.IsBlingUnlockd(blingType) ? blingUnlockedMaterial : blingLockedMaterial;
    }

    public override void OnPressPriceTag()
    {
        base.OnPressPriceTag();
        discoBallObj.GetComponent<MeshRenderer>().material = UnlockManager.Instance.IsBlingUnlockd(blingType) ? blingUnlockedMaterial : blingLockedMaterial;
    }
}

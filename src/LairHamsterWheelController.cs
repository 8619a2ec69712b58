/*
 * Hamster wheel bling. Each listed object's MeshRenderer gets the unlocked or locked material,
 * chosen once per pass, at setup and after a purchase; everything else comes from the base bling.
 */
using UnityEngine;

public class LairHamsterWheelController : LairBlingController {
    [SerializeField] GameObject[] hamsterWheelObjs;

    protected override Bling blingType { get { return Bling.HamsterWheel; } }

    public override void OnInit()
    {
        base.OnInit();
        HamsterWheelMaterialHandler();
    }

    public override void OnPressPriceTag()
    {
        base.OnPressPriceTag();
        HamsterWheelMaterialHandler();
    }

    private void HamsterWheelMaterialHandler()
    {
        Material blingMaterial = UnlockManager.Instance.IsBlingUnlockd(blingType) ? blingUnlockedMaterial : blingLockedMaterial;

        for (int i = 0; i < hamsterWheelObjs.Length; i++)
        {
            hamsterWheelObjs[i].GetComponent<MeshRenderer>().material = blingMaterial;
        }
    }
}

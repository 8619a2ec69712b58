/*
 * Runs the disco floor bling. The floor tiles and the disco ball take the unlocked or locked
 * material at setup and after a purchase. Activation spins up the disco ball and its light shafts,
 * plays the disco sound and mutes the lair music playlist. Deactivation undoes each of these.
 */
using UnityEngine;
using PathologicalGames;

public class LairDanceFloorController : LairBlingController {
    [SerializeField] GameObject[] floorTiles;
    [SerializeField] Transform discoBallTransform;
    [SerializeField] Transform discoBallLightShaftsTransform;
    [SerializeField] Transform discoBallUnlockEffectAnchor;

    protected override Bling blingType { get { return Bling.DiscoFloor; } }

    public override void OnInit()
    {
        base.OnInit();
        FloorTileMaterialHandler();
        discoBallTransform.GetComponent<MeshRenderer>().material = UnlockManager.Instance.IsBlingUnlockd(blingType) ? blingUnlockedMaterial : blingLockedMaterial;
    }

    public override void OnActivate()
    {
        base.OnActivate();
        ToggleDiscoBall(true);
        AudioController.Instance.PlayAudio(SfxCategory.Lair, (int)LairSfx.DiscoBallOn);
        AudioController.Instance.MutePlayList("_lair_Music");
    }

    public override void OnDeactivate()
    {
        base.OnDeactivate();
        ToggleDiscoBall(false);
        AudioController.Instance.StopAudio(SfxCategory.Lair, (int)LairSfx.DiscoBallOn);
        AudioController.Instance.UnMutePlayList("_lair_Music");

    }

    public override void OnPressPriceTag()
    {
        base.OnPressPriceTag();
        FloorTileMaterialHandler();
        discoBallTransform.GetComponent<MeshRenderer>().material = UnlockManager.Instance.IsBlingUnlockd(blingType) ? blingUnlockedMaterial : blingLockedMaterial;
        // A second unlock effect plays at the disco ball, alongside the one the base starts at the
        // model.
        StartCoroutine(NewUnlockEffect(discoBallTransform.gameObject, discoBallUnlockEffectAnchor));
    }

    private void FloorTileMaterialHandler()
    {
        Material blingMaterial = UnlockManager.Instance.IsBlingUnlockd(blingType) ? blingUnlockedMaterial : blingLockedMaterial;
        for (int i = 0; i < floorTiles.Length; i++)
        {
            // Each tile's material is on its first child, so every tile needs at least one child
            // with a MeshRenderer.
            floorTiles[i].transform.GetChild(0).GetComponent<MeshRenderer>().material = blingMaterial;
        }
    }


    public void ToggleDiscoBall(bool toggle) {
        if(toggle) {
            // Reset to zero so the shafts grow from nothing even if an earlier scale-out was cut
            // short.
            discoBallLightShaftsTransform.localScale = Vector3.zero;
            Go.to(discoBallLightShaftsTransform, 0.5f, new GoTweenConfig().scale(Vector3.one).setEaseType(GoEaseType.BackOut));

            // Both rotations loop back and forth forever, 10 s each way, until the else branch
            // kills them.
            Go.to(discoBallTransform, 10f, new GoTweenConfig().localRotation(Quaternion.Euler(new Vector3(0f, 180f, 0f))).setIterations(-1, GoLoopType.PingPong));
            Go.to(discoBallLightShaftsTransform, 10f, new GoTweenConfig().localRotation(Quaternion.Euler(new Vector3(0f, 0f, 180f))).setIterations(-1, GoLoopType.PingPong));
        } else {
            // The light shafts' rotation tween is killed before they scale to zero.
            Go.killAllTweensWithTarget(discoBallLightShaftsTransform);
            Go.to(discoBallLightShaftsTransform, 0.5f, new GoTweenConfig().scale(Vector3.zero).setEaseType(GoEaseType.BackInOut));
            // The ball stops at whatever angle it has reached, with no tween back to its starting
            // rotation.
            Go.killAllTweensWithTarget(discoBallTransform);
        }
    }
}

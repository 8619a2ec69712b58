/*
 * Spawns a throwable projectile from a throw origin shifted to the current character's throwing
 * hand, and scatters stud-drop objects under the car when it is hit. Attack reads the current
 * character from the character manager to pick the side and to tag the projectile with its name
 * and host. The two OnHitStudLoss overloads differ only in how they decide the number of drops.
 */
using UnityEngine;

public class Car : MonoBehaviour
{   
    [Header("General Car Settings")]
    public AnimationManager animationManager;
    public CharacterManager characterManager;
    public Transform carTransform;
    public GameObject studDropPrefab;

    [Header("Attack Settings")]
    public Transform throwOrigin;
    public GameObject throwableObject;

    public bool engineOn = true;

    #region public functions
    /// <summary>
    /// "Forward" here throws along the car's negative local Z axis, while AttackBackward uses
    /// positive Z.
    /// </summary>
    public void AttackForward(CharacterHost host)
    {
        Attack(-transform.forward, host);
    }
    public void AttackBackward(CharacterHost host)
    {
        Attack(transform.forward, host);
    }

    public void Attack(Vector3 dir, CharacterHost host)
    {
        Vector3 carAttackOrigin = throwOrigin.localPosition;
        // Sets the shared throwOrigin to x = -0.2 for left-hand characters and 0.2 otherwise, so
        // the shift stays in place until the next Attack call.
        carAttackOrigin.x = (int)characterManager.CurrentCharacter.attackOriginPos == (int)AttackOrigin.leftHand ? -0.2f : 0.2f;
        throwOrigin.localPosition = carAttackOrigin;

        GameObject newThrowable = Instantiate(throwableObject, throwOrigin.transform.position, Quaternion.identity) as GameObject;
        // The throwable prefab must carry a ThrowableObject component, or each of these three
        // lookups fails with a null reference.
        newThrowable.GetComponent<ThrowableObject>().throwDirection = dir;
        newThrowable.GetComponent<ThrowableObject>().relatedCharacter = characterManager.CurrentCharacter.characterName;
        newThrowable.GetComponent<ThrowableObject>().characterHost = host;

    }

    public void EngineHandler()
    {
    }

    public void OnHitStudLoss(StudType type, int remainingStuds, int value, int amount)
    {
        // When the level's stud count is zero or less, the drop count is remainingStuds / value;
        // otherwise it is amount / value. Integer division truncates, so amount 25 with value 10
        // gives 2 drops. A value of 0 throws DivideByZeroException.
        int amountOfStudsLost = 0;

        if(LevelManager.Instance.StudsCount <= 0)
        {
            amountOfStudsLost = remainingStuds / value;
        }
        else
        {
            amountOfStudsLost = amount / value;
        }

        for (int i = 0; i < amountOfStudsLost; i++)
        {
            if (studDropPrefab)
            {
                GameObject blingDropGo = Instantiate(studDropPrefab, carTransform.position, Quaternion.identity) as GameObject;
                // Parenting each drop to the car makes it move with the car.
                blingDropGo.transform.SetParent(carTransform);
            }
        }

    }

    public void OnHitStudLoss(StudType type, int amount)
    {
        if (studDropPrefab)
        {
            for (int i = 0; i < amount; i++)
            {
                GameObject blingDropGo = Instantiate(studDropPrefab, carTransform.position, Quaternion.identity) as GameObject;
                blingDropGo.transform.SetParent(carTransform);
            }
        }
    }

    #endregion
}

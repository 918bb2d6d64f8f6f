/*
 * Plays a unit's death effects when AUnit reports its death. The move, fire and upgrade hooks are
 * empty here so subclasses can override them. Start caches isInAir, and onKill chooses airborne or
 * ground effects from that cached value.
 */
using UnityEngine;

public class AAniControl : MonoBehaviour {

    bool isInAir;

    string Coper = "Coper";
    string MissileExplode = "MissileExplode";
    string FallDownObjectForCoper = "FallDownObjectForCoper";
    string FallDownObjectForEnemeyCoper = "FallDownObjectForEnemeyCoper";

    string TankExplode = "TankExplode";



    virtual protected void Start() {
        isInAir = GetComponent<AUnit>().isInAir;
    }

    virtual public void onStartMove() {
    }
    virtual public void onStopMove() {
    }
    virtual public void onFire(int dex = 0) {
    }
    /**被攻击致死*/
    virtual public void onKill() {
        Vector3 pos = transform.position;

        // Airborne wrecks start 3 units high and ground pieces 0.2. This height goes to the piece
        // and fall-down effects.
        float tarHight = isInAir ? 3f : 0.2f;
        bool isFriend = GetComponent<AUnit>().team == TeamEnum.FRIEND;
        if (isInAir) {
            new ShowHitEffectCommand().excute(MissileExplode, transform.position, true);
            new ShowExplodePiecesCommand().excute(pos, tarHight, 3, 1f, isFriend);
            // Only an object named exactly "Coper" gets the friendly fall-down object. Every other
            // airborne unit gets the enemy one.
            string fallDownName = gameObject.name == Coper ? FallDownObjectForCoper : FallDownObjectForEnemeyCoper;
            new ShowFallDownObjectCommand().excute(fallDownName, pos, tarHight, transform.rotation, GetComponent<AUnit>().team);
        } else {
            new ShowExplodePiecesCommand().excute(pos, tarHight, Random.Range(3, 6), 1f, isFriend);
            Crater.create(pos, 1f);
        }

        // Both branches end with this explosion and a random explosion sound.
        new ShowHitEffectCommand().excute(TankExplode, transform.position, false);
        SoundManager.playSound(SoundManager.instance.randomExplode,0,1,1);
    }
    virtual public void onUpgrade() {
    }
}

/*
 * Holds a unit's health, team and armor, and turns a drop to zero life into a single death
 * sequence. The life setter lets a listener rewrite each change, clamps the result to
 * 0..realTotalLife and calls onDie at zero. onDie plays the death effects, calls the kill handlers
 * and runs RemoveUnitCommand. OnEnable gives each activation a new insDex and full health; bullets
 * compare the insDex to detect a reused object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AUnit : MonoBehaviour {

    /** 不可击破 */
    public bool unbeatable = false;
    /**是否在空中*/
	public bool isInAir = false;
    private bool _dead = false;

    // 单位ID
    public int insDex;
    public float totalLife = 3f;
    public float lifeRatio = 1f;
    // 阵营
    public TeamEnum team = TeamEnum.FRIEND;

    /**装甲类型*/
    public ArmorType armorType = ArmorType.MEDIUM;

    public lifeChangeDelegate  onLifeChangeHandler;
    public prelifeChangeDelegate onPreLifeChangeHandler;
    public onKillDelegate onKillHandler;
    public onKillDelegate onAfterKillHandler;
    public onBulletArriveDelegate onBulletArriveHandler;


    float _liveStartTime;
    private static int staticInsDex = 0;
    void OnEnable() {
        // The static counter only grows, so a pooled unit that is enabled again gets a different
        // insDex.
        insDex = staticInsDex++;
        _dead = false;
        // This is totalLife rather than realTotalLife; lifeRatio is reset to 1 just below, so the
        // two match at this point.
        _life = totalLife;
        lifeRatio = 1;
        _liveStartTime = Time.time;
    }


    public void onBulletArrive(ABullet bullet){
        if (onBulletArriveHandler != null) {
            onBulletArriveHandler(bullet);
        }
    }

    public float liveTime {
        get {
            return Time.time - _liveStartTime;
        }
    }

    
    float _life = 30f;
    public float life {
        get { return _life; }
        set {
            var trueLife = value;
            // An unbeatable unit ignores any decrease but still accepts increases.
            if (unbeatable && trueLife < _life) {
                return;
            }
            // 也折射到buff上,例如修改目标life
            if (onPreLifeChangeHandler != null) {
                // The handler gets the requested value and writes out the value actually applied.
                onPreLifeChangeHandler(_life, value, out trueLife);
            }
            if (onLifeChangeHandler != null) {
                onLifeChangeHandler(_life, trueLife);
            }
            _life = trueLife;
            // Example: life 2 hit for 5 becomes -3, is stored as 0 and onDie runs. Change
            // listeners have already been given the unclamped value.
            if (_life <= 0) {
                _life = 0;
                onDie();
            } else if (_life > realTotalLife) {
                _life = realTotalLife;
            }
        }
    }

    /// <summary>
    /// Skips the unbeatable check, the pre-change handler, clamping and death.
    /// </summary>
    public void forceSetLife(float value) {
        if (onLifeChangeHandler != null) {
            onLifeChangeHandler(_life, value);
        }
        _life = value;
    }

    public bool dead {
        get { return _dead;}
        set { _dead = value;}
    }


    public float realTotalLife {
        get {
            return totalLife * lifeRatio;
        }
    }

    

    void onDie() {
        // Prevents a second death sequence if life reaches zero again.
        if (_dead) {
            return;
        }
        _dead = true;
        var com = GetComponent<AAniControl>();
        if (com != null) {
            com.onKill();
        }
        if (onKillHandler != null) {
            onKillHandler();
        } 
        // onKillHandler runs before RemoveUnitCommand and onAfterKillHandler runs after it.
        new RemoveUnitCommand().excute(gameObject, true);
        if (onAfterKillHandler != null) {
            onAfterKillHandler();
        }
    }


    void OnDisable() {
    }



    IEnumerator Start(){
        if (Application.isEditor) {
            // Only in the editor: a unit not yet registered is registered one frame later and
            // placed at the pathfinder's z.
            if (UnitManager.instance.getAllUnits().IndexOf(gameObject) == -1) {
                yield return null;
                UnitManager.instance.registerUnit(gameObject);
                var pos = transform.position;
                pos.z = Pathfinder2D.Instance.z;
                gameObject.GetComponent<ImmovableObject>().initPos(pos);
                
            }
        }
    }
    public delegate void lifeChangeDelegate(float oldLife, float newLife);
    public delegate void prelifeChangeDelegate(float oldLife, float newLife, out float realValue);
    public delegate void onKillDelegate();
    public delegate void onBulletArriveDelegate(ABullet bullet);
}

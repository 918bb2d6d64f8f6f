/*
 * Tracks a unit's experience and turns it into a level of 0 to 3 through the three thresholds in
 * unitVO.upExp. Each level raises the owner's life ratio, multiplies the damage ratio of every
 * bullet its weapon creates, shows a star icon and can pop a StarAddEffect. Start and each later
 * OnEnable run init, which applies a level stored by forceSetLevel. OnDisable unsubscribes from
 * the weapon and resets experience and that stored level.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitExp : MonoBehaviour
{
    public delegate void MyDelegate();

    AUnit owner;
    AWeapon weapon;

    float orgLife;

    Image levelImg;
    public Sprite[] starSprites;
    public MyDelegate onLevelChange;

    GameObject levelIndicator;

    UnitVO _vo;

    bool _started = false;
    /// <summary>
    /// Level requested while not started or disabled; init applies it.
    /// </summary>
    int forceLevel = 0;
    int _exp = 0;

    /// <summary>
    /// False suppresses the next level-up popup once, after which it turns true again.
    /// </summary>
    bool _showLevelUp = true;

    void Start()
    {
        _exp = 0;
        _started = true;
        owner = GetComponent<AUnit>();
        weapon = GetComponentInChildren<AWeapon>();
        levelIndicator = GetComponentInChildren<GlobalCanvasDelegate>().view.transform.Find("level").gameObject;
        levelImg = levelIndicator.GetComponent<Image>();

        init();
    }

    UnitVO unitVO
    {
        get
        {
            if(_vo == null)
            {
                // Looked up once by this object's name, then cached.
                _vo = UnitConfProxy.instance.getUnitVOByPrefabName(name);
            }
            return _vo;
        }
    }

    void OnEnable()
    {
        if(_started)
        {
            init();
        }
    }

    void init()
    {
        forceSetLevel(forceLevel, false);
        orgLife = owner.totalLife;

        if (weapon != null)
        {
            // The subscription is removed in OnDisable, so each enable adds one handler.
            weapon.onCreateBulltHandler += onCreateBulltHandler;
        }
    }

    void onCreateBulltHandler(ABullet bullet)
    {
        // Multiplies onto the bullet's existing ratio, e.g. 1.2 at level 2 becomes 1.2 × 1.8 =
        // 2.16.
        bullet.damageRatio *= damageRatio;
    }

    public void onKillUnit(GameObject target)
    {
        UnitVO vo = UnitConfProxy.instance.getUnitVOByPrefabName(target.name);
        _showLevelUp = true;
        exp += vo.exp;
    }

    public int exp
    {
        get
        {
            return _exp;
        }
        set
        {
            // Levels are compared before the new value is stored. The popup fires only on a rise,
            // but level is set on every write, so life rescaling and onLevelChange run even when
            // the level stays the same.
            int oldLv = getLevelByExp(_exp);
            int newLv = getLevelByExp(value);
            _exp = value;

            if (newLv > oldLv)
            {
                onLevelUp(newLv);
            }
            level = newLv;
        }
    }

    void onLevelUp(int newLevel)
    {
        if (_showLevelUp)
        {
            StarAddEffect.create(newLevel, transform.position);
        }
        else
        {
            _showLevelUp = true;
        }
    }

    int getLevelByExp(int exp)
    {
        // Thresholds are checked from the highest down; with upExp 10, 30, 60, exp 45 gives level
        // 2.
        if (exp >= unitVO.upExp[2])
        {
            return 3;
        }
        if (exp >= unitVO.upExp[1])
        {
            return 2;
        }
        if (exp >= unitVO.upExp[0])
        {
            return 1;
        }
        return 0;
    }

    public int level
    {
        get
        {
            return getLevelByExp(exp);
        }
        set
        {
            // Divides by the old ratio over the new one before owner.lifeRatio is updated: life
            // 100 at ratio 1 with a new ratio of 2 gives 100 / (1 / 2) = 200.
            float scaledLife = owner.life / (owner.lifeRatio / lifeRatio);
            owner.lifeRatio = lifeRatio;
            owner.life = scaledLife;

            // The value passed in is ignored; the level is recomputed from exp.
            int lv = getLevelByExp(exp);
            if (lv == 1)
            {
                levelImg.sprite = starSprites[0];
                levelImg.enabled = true;
            }
            else if (lv == 2)
            {
                levelImg.sprite = starSprites[1];
                levelImg.enabled = true;
            }
            else if (lv == 3)
            {
                levelImg.sprite = starSprites[2];
                levelImg.enabled = true;
            }
            else
            {
                levelImg.sprite = null;
                levelImg.enabled = false;
            }

            if (onLevelChange != null)
            {
                onLevelChange();
            }
        }
    }

    /// <summary>
    /// Called before Start, or while the unit is disabled, the level is only stored and applied
    /// later by init.
    /// </summary>
    public void forceSetLevel(int lv, bool showLevelUp = true)
    {
        _showLevelUp = showLevelUp;
        if (!_started || !isActiveAndEnabled)
        {
            forceLevel = lv;
            return;
        }
        if (lv == 0)
        {
            exp = 0;
        }
        else
        {
            // Sets exp to the exact threshold for lv, so lv must be 0 to 3 to index upExp.
            exp = unitVO.upExp[lv - 1];
        }
    }

    public float lifeRatio
    {
        get
        {
            int lv = level;
            if (lv >= 3)
            {
                return 3;
            }
            else if (lv == 2)
            {
                return 2;
            }
            else if (lv == 1)
            {
                return 1.5f;
            }
            else
            {
                return 1;
            }
        }
    }

    public float damageRatio
    {
        get
        {
            int lv = level;
            if (lv >= 3)
            {
                return 2.5f;
            }
            else if (lv == 2)
            {
                return 1.8f;
            }
            else if (lv == 1)
            {
                return 1.35f;
            }
            else
            {
                return 1;
            }
        }
    }

    void OnDisable()
    {
        if (weapon != null)
        {
            weapon.onCreateBulltHandler -= onCreateBulltHandler;
        }

        forceLevel = 0;
        _showLevelUp = true;
        _exp = 0;
    }

    public int costForLevel(int lv)
    {
        // Fractions of cost are truncated: with cost 150, levels 1 to 3 give 75, 112 and 150; any
        // other lv gives the full cost.
        if (lv == 1)
        {
            return (int)(unitVO.cost * 0.5f);
        }

        if (lv == 2)
        {
            return (int)(unitVO.cost * 0.75);
        }

        if (lv == 3)
        {
            return (int)(unitVO.cost * 1f);
        }

        return unitVO.cost;
    }

    public bool isTopLevel
    {
        get
        {
            return level >= 3;
        }
    }
}

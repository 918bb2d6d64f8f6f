/*
 * Visual shown while dragging a unit or a skill. Start takes the icon from unitData, or from
 * skillData when there is no unit, and scales the matching range circle to that range. A child
 * camera copies the main camera's size and position every frame.
 */
using UnityEngine;

//拖住的渲染
public class DragDelegate : MonoBehaviour
{
    public UnitVO unitData;
    public SkillVO skillData;
    public SpriteRenderer skillRange;
    public SpriteRenderer towerRange;
    public Camera mainCam;
    private Camera myCam;
    bool _rangeHided;
    public DragDelegate()
    {
    }

    void Start()
    {
        mainCam = Camera.main;
        myCam = GetComponentInChildren<Camera>();
        skillRange.enabled = false;
        towerRange.enabled = false;
        if (unitData != null)
        {
            setSprite(unitData.icon);
            // Scales the circle so its width equals the diameter. For example, with range 3 and a
            // circle 2 units wide, the scale becomes 3*2/2 = 3.
            towerRange.transform.localScale = Vector3.one * (unitData.range * 2 / towerRange.bounds.size.x);
            // hideRanges may run before Start, and _rangeHided keeps the circle hidden in that
            // case.
            if (!_rangeHided)
            {
                towerRange.enabled = true;
            }
        }
        else if (skillData != null)
        {
            setSprite(skillData.icon);
            skillRange.transform.localScale = Vector3.one * (skillData.range * 2 / skillRange.bounds.size.x);
            if (!_rangeHided)
            {
                skillRange.enabled = true;
            }
        }
    }

    public void setSprite(Sprite s)
    {
        this.GetComponent<SpriteRenderer>().sprite = s;
    }

    public void hideRanges()
    {
        skillRange.enabled = false;
        towerRange.enabled = false;
        _rangeHided = true;
    }

    void Update()
    {
        //用于显示手最射线选中格
        myCam.orthographicSize = mainCam.orthographicSize;
        myCam.transform.position = mainCam.transform.position;
    }
}

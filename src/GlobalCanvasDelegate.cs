/*
 * Moves the child "Panel" under the global canvas and keeps it at this object's position. It syncs
 * every frame when moveable is set, and otherwise only once after Start or after each enable.
 * Because the panel is no longer a child, this object's enable, disable and destroy events show,
 * hide and destroy it by hand.
 */
using UnityEngine;

public class GlobalCanvasDelegate : MonoBehaviour
{
    private GameObject _view;
    public bool moveable = true;
    private bool _invalidate;//用于在Ondisable后,显示前一帧刷新一下.防止显示后有一问题这里没有修正位置

    private void Awake()
    {
        _view = this.transform.Find("Panel").gameObject;
    }

    void Start()
    {
        if (GlobalCanvas.instance != null)
        {
            // worldPositionStays true keeps the panel at the same world position when it is
            // reparented.
            this.view.GetComponent<RectTransform>().SetParent(GlobalCanvas.instance.transform, true);
            _invalidate = true;
        }
    }

    public GameObject view { get
        {
            if (_view == null)
            {
                _view = this.transform.Find("Panel").gameObject;
            }
            return _view;
        } }

    void Update()
    {
        if (moveable || _invalidate)
        {
            if (_view != null)
            {
                _view.transform.position = this.transform.position;
            }
            // When moveable is off, the position syncs once and then not again until the next
            // enable.
            _invalidate = false;
        }
    }

    private void OnDisable()
    {
        if (_view != null)
        {
            _view.SetActive(false);
        }
    }

    /// <summary>
    /// Snaps the position now and also sets _invalidate, so Update syncs it once more on the next
    /// frame.
    /// </summary>
    private void OnEnable()
    {
        if (_view != null)
        {
            _invalidate = true;
            _view.SetActive(true);
            _view.transform.position = this.transform.position;
        }
    }

    void OnDestroy()
    {
        if (_view != null)
        {
            GameObject.Destroy(_view);
        }
        _view = null;
    }
}

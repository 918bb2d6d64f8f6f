/*
 * Base item renderer for list cells. Setting data calls onSetData, which by default calls
 * refreshView, and subclasses override these hooks to draw the item. A pointer click calls
 * onClickRender. When needUpdateSelectRender is set, it then asks a SimpleVList parent to refresh
 * its selection. When clickEffect is set, it also flashes the Image gray and back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ARender : MonoBehaviour, IPointerClickHandler
{
    public bool clickEffect = false;
    public bool needUpdateSelectRender = false;

    [HideInInspector]
    public int renderOrder = 0;

    protected bool _needRefreshView = false;
    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        onClickRender();

        // Only a SimpleVList parent gets the selection refresh; any other parent skips it.
        if (needUpdateSelectRender && transform.parent.GetComponent<SimpleVList>() != null)
        {
            transform.parent.GetComponent<SimpleVList>().refreshSelectedRender(gameObject);
        }

        if (clickEffect && GetComponent<Image>() != null)
        {
            // The first tween darkens the Image to 0.8 gray over 0.1s, and the second waits 0.1s
            // before returning to white, so the flash lasts about 0.2s.
            GetComponent<Image>().DOColor(new Color(0.8f,0.8f,0.8f,1),0.1f);
            GetComponent<Image>().DOColor(Color.white,0.1f).SetDelay(0.1f);
        }
    }

    private object _data;
    /// <summary>
    /// Every assignment, even of the same object, runs onSetData and so redraws the item.
    /// </summary>
    public object data { get { return _data; } set { _data = value; onSetData(); } }

    protected virtual void onSetData()
    {
        refreshView();
    }

    protected virtual void refreshView()
    {
        _needRefreshView = false;
    }

    public virtual void onClickRender() { }

    public virtual void onSelect() { }
    public virtual void onDisSelect() { }
}

/*
 * Shows a star popup for a level of 1 to 3: create places the prefab half a unit below pos, and
 * Start animates it and spawns an upgrade effect at pos.
 */
using UnityEngine;
using DG.Tweening;

public class StarAddEffect : MonoBehaviour
{
    public Sprite[] stars;
    public Vector3 pos;
    public int star;

    public static StarAddEffect create(int star, Vector3 pos)
    {
        GameObject res = Resources.Load<GameObject>("prefabs/StarAddEffect");
        GameObject ins = GameObject.Instantiate(res);
        ins.transform.position = pos + new Vector3(0, -0.5f, 0);
        StarAddEffect e = ins.GetComponent<StarAddEffect>();
        e.star = star;
        e.pos = pos;
        return e;
    }

	void Start ()
    {
        // Any star outside 1 to 3 has no sprite, so the popup destroys itself at once.
        if (star <= 0 || star > 3)
        {
            Destroy(gameObject);
            return;
        }

        SpriteRenderer sp = GetComponent<SpriteRenderer>();
        sp.sprite = stars[star - 1];
        transform.localScale = Vector3.one * 0.3f;

        transform.DOScale(1.2f, 1.5f).SetEase(Ease.OutSine);
        transform.DOMoveY(transform.position.y + 1f, 1.5f).SetEase(Ease.OutSine);
        // The fade begins at 1 s and lasts 0.5 s, so it ends as the object is destroyed at 1.5 s.
        sp.DOFade(0, 0.5f).SetDelay(1f);

        Destroy(gameObject, 1.5f);

        GameObject res = Resources.Load<GameObject>("prefabs/UnitUpgradeEffect");
        GameObject go = GameObject.Instantiate(res);
        go.transform.position = pos;
        Destroy(go, 1);
    }
}

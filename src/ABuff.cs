/*
 * Base component for timed effects on a unit (AUnit), with subclasses adding the effect itself.
 * Awake subscribes onKill to the owner's kill event. Start builds a tween that only counts time
 * and calls onTimeUp when it completes, so a subclass must set duration before calling base.Start.
 * When duplicates are not allowed, Start also ends an older component of the same concrete type.
 * onTimeUp sets isTimeUp and onKill sets _killed, which lets subclasses pick a soft or a hard
 * teardown in OnDestroy.
 */
using UnityEngine;
using DG.Tweening;

public class ABuff : MonoBehaviour
{
    /// <summary>
    /// buff priority
    /// </summary>
    public int priority = 1;

    /// <summary>
    /// duration of the buff in seconds
    /// </summary>
    public float duration = 10;

    /// <summary>
    /// 可否叠加这个buff, true的时候, 能添加多个这个buff, 只有类型没有优先级一说
    /// </summary>
    public bool canDuplicate;

    /// <summary>
    /// Acts only as a timer; its setter ignores the value, and its elapsed time and completion
    /// drive elapsedTime, leftTime and onTimeUp.
    /// </summary>
    Tween _tween;
    protected AUnit owner;

    protected bool _killed;

    float _elapsedTime = 0;
    public float elapsedTime
    {
        get {
            return _tween.Elapsed(); 
        }
        set {
            // A value set before Start is kept here and applied in Start, once the tween exists.
            _elapsedTime = value;
            if (_tween!=null) _tween.Goto(value, true);
        }
    }

    protected virtual void Awake()
    {
        owner = GetComponent<AUnit>();
        owner.onKillHandler += onKill;
    }

    protected virtual void Start()
    {
        _tween= DOTween.To(x => { }, 0, 0, duration).OnComplete(()=> {
            onTimeUp();
        });
    
        // For example, elapsedTime set to 4 with duration 10 jumps the timer to 4 seconds, leaving
        // 6.
        if(_elapsedTime != 0){
            elapsedTime = _elapsedTime;
        }
        if(!canDuplicate){
            foreach(ABuff b in GetComponents<ABuff>()){
                if(b != this && b.GetType() == GetType()){
                    // Only the first older match is ended, so the newly added buff survives and
                    // runs its full duration.
                    b.onTimeUp();
                    break;
                }
            }
        }
    }

    protected virtual void onKill()
    {
        _killed = true;
        Destroy(this);
    }

    protected bool isTimeUp;

    public virtual void onTimeUp()
    {
        isTimeUp = true;
        Destroy(this);
    }

    public float leftTime
    {
        get {
            if (_tween == null) {
                return duration;
            }
            // For example, duration 10 at 30 percent elapsed leaves 7 seconds.
            return (1 - _tween.ElapsedPercentage()) * duration; 
        }
    }

    protected virtual void OnDestroy()
    {
        if (_tween != null) _tween.Kill();
        if (owner) {
            owner.onKillHandler -= onKill;
        }
    }
}

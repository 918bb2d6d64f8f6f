using UnityEngine;

public class TankAniControl : AAniControl
{
    public Animator bodyAni;

    /// <summary>
    /// Units start still, so the body animation is frozen until the first move.
    /// </summary>
    protected override void Start()
	{
		base.Start ();
        onStopMove();
	}

    public override void onStartMove()
    {
        // The Animator already runs in game time, so the body animation keeps step with game speed.
        bodyAni.speed = 1;
    }
	
    public override void onStopMove()
    {
        bodyAni.speed = 0;
    }
}

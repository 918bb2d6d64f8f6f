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
        // Multiplying by timeScale keeps the body animation in step with game speed when movement
        // starts.
        bodyAni.speed = 1 * Time.timeScale;
    }
	
    public override void onStopMove()
    {
        bodyAni.speed = 0;
    }
}

using UnityEngine;

/// <summary>
/// Wreck of a downed air unit: it keeps the unit's facing as it falls, and where it hits the ground
/// it blows up (explosion, debris of its team, crater) and goes back to the pool.
/// </summary>
public class FallDownObject : PieceObject
{
	public TeamEnum team;

	/// <summary>
	/// The wreck keeps its prefab's size and the rotation it was given, instead of a random one.
	/// </summary>
	protected override void initRotateAndScale()
	{
		pieceTrans.localRotation = Quaternion.identity;
	}

	protected override void onContactGround()
	{
		Vector3 pos = transform.position;
		new ShowHitEffectCommand().excute("TankExplode", pos, false);
		new ShowExplodePiecesCommand().excute(pos, 0.2f, Random.Range(3, 6), 1f, team == TeamEnum.FRIEND);
		Crater.create(pos, 1f);
		SoundManager.playSound(SoundManager.instance.airObjectDown);
		onStopMove();
	}
}

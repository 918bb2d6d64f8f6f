/*
 * Scatters a number of pooled debris pieces from one point, giving each a random outward velocity,
 * upward speed and spin.
 */
using UnityEngine;

public class ShowExplodePiecesCommand
{
	public ShowExplodePiecesCommand()
	{
	}

	public void excute(Vector3 pos, float height, int num=5, float strength=1, bool isFriend=false)
	{
		float randomRadian = Random.Range(0f, 360f);
		for(int i=0; i<num; i++)
		{
			// Spreads the pieces evenly around the circle, turned by a shared random angle plus up
			// to 60 degrees of jitter. With num 5 the base angles are 0, 72, 144, 216 and 288
			// degrees.
			float averageRadian = i*360f/num + randomRadian + Random.Range(-60f, 60f);
			float radian = averageRadian * Mathf.Deg2Rad;

			float r = Random.Range(1f, 3f);

			Vector3 v = new Vector3(Mathf.Cos(radian)*r, Mathf.Sin(radian)*r, 0)*strength;

			// Strength 1 keeps the 3 to 7 range, while strength 0 halves it.
			float hV = Random.Range(3f, 7f)*(0.5f+strength*0.5f);

			float rV = Random.Range(-1300f, 1300f);

			string name = isFriend ? "PieceObjectForFriend" : "PieceObjectForEnemey";
			GameObject obj = ObjectPool.instance.getObject(name);
			PieceObject piece = obj.GetComponent<PieceObject>();
			piece.transform.position = pos;
			piece.heightSpd = hV;
			piece.spd = v;
			piece.rotateSpd = rV;

			piece.height = height;

			obj.SetActive(true);
		}
	}
}

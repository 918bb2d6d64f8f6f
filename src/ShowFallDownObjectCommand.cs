/*
 * Drops one pooled object from the given height with a random sideways drift of speed 1 to 2, a
 * spin of 45 to 65 degrees either way and half gravity.
 */
using UnityEngine;

public class ShowFallDownObjectCommand
{
	public ShowFallDownObjectCommand()
	{
	}

	public void excute(string name, Vector3 pos, float height, Quaternion rotation, TeamEnum team)
	{
        float randomRadian = Random.Range(0f, 360f);

        float radian = randomRadian * Mathf.Deg2Rad;

        float r = Random.Range(1f, 2f);

        Vector3 v = new Vector3(Mathf.Cos(radian) * r, Mathf.Sin(radian) * r, 0);


        float hV = 0;

        float rV = (Random.Range(0f, 1f)>0.5f?1:-1) * Random.Range(45f, 65f);

        

        // name must be a prefab name registered in the object pool.
        GameObject obj = ObjectPool.instance.getObject(name);
        FallDownObject b = obj.GetComponent<FallDownObject>();
        b.transform.position = pos;

		// Tilts the given rotation by up to 30 degrees about z, so repeated drops do not line up.
		b.transform.rotation=Quaternion.Euler(rotation.eulerAngles + new Vector3(0,0,Random.Range(-30f,30f)));
		
        b.heightSpd = hV;
        b.spd = v;
        b.rotateSpd = rV;

        b.height = height;
        b.gravityRatio = 0.5f;
		b.team = team;

        obj.SetActive(true);
	}
}

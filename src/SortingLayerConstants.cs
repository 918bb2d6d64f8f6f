/// <summary>
/// Sorting layer names for renderers. Unit, bullet and effect each have an in-air counterpart,
/// which SetUnitSortingLayer and ShowHitEffectCommand pick by an air flag.
/// </summary>
public class SortingLayerConstants
{
	public const string GROUND = "ground";
	public const string OBSTACLE = "obstacle";
	public const string UNIT = "unit";
	public const string CLOUD = "cloud";
	public const string BULLET = "bullet";
	public const string EFFECT = "effect";
	public const string UNIT_IN_AIR = "unitInAir";
	public const string BULLET_IN_AIR = "bulletInAir";
	public const string EFFECT_IN_AIR = "effectInAir";
    public const string GLOBAL_CANCAS = "globalCanvas";
    public const string UI = "ui";
}

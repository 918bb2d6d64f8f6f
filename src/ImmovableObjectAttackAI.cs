/// <summary>
/// Hands control back to ImmovableObjectAlertAI when the base attack AI calls
/// onTargetGoneAndWeaponBack.
/// </summary>
class ImmovableObjectAttackAI : AttackAI
{
    override protected void onTargetGoneAndWeaponBack(){
        gameObject.AddComponent<ImmovableObjectAlertAI>();
        UnityEngine.Object.Destroy(this);
    }

}

/*
 * Turns a player order into a new AI component on the unit. It removes the current AAI, adds a
 * move-to-position, chase-target or stationary attack AI, and places an IndicateTarget marker. The
 * method returns true whenever the node branch is taken or an attack is set up. It returns false
 * when the target can't be attacked, or can't be reached by a building.
 */
using UnityEngine;

public class RespondUserActionCommand {
	public bool excute (GameObject self, GameObject target, Node node) {
    // isMove separates mobile units from buildings; an ImmovableObject in the children is
    // expected.
    bool isMove =  self.GetComponentInChildren<ImmovableObject>().isMoveObject;
    AWeapon weapon = self.GetComponentInChildren<AWeapon>();
    if(node != null) {
      // With a node and no attackable target, or no weapon, the unit moves there instead. Ground
      // units switch AI only when they already have one.
      if(target == null || weapon == null || !weapon.canAttackTarget(target)) {
        if(self.GetComponentInChildren<MoveAbleObject>() != null) {
          if(self.GetComponent<AAI>() != null) {
            Object.Destroy(self.GetComponent<AAI>());
            MoveToTargetPosAI ai1 = self.AddComponent<MoveToTargetPosAI>();
            ai1.targetPos = node.pos;
            ai1.stopWhenMeetEnemey = false;
            IndicateTarget.create(self, null, node.pos, false);
          }
        }else if(self.GetComponentInChildren<AirObject>() != null) {
          Object.Destroy(self.GetComponent<AAI>());
          AirObjectMoveToTargetPosAI ai2 = self.AddComponent<AirObjectMoveToTargetPosAI>();
          ai2.targetPos = node.pos;
          ai2.stopWhenMeetEnemey = false;
          IndicateTarget.create(self, null, node.pos, false);
        }
        return true;
      } 
      
    }

    // This is reached only when node is null or the weapon can attack the target.
    if(isMove && weapon != null) {
      if(weapon.canAttackTarget(target)) {
          if(self.GetComponentInChildren<MoveAbleObject>() != null) {
            if (self.GetComponent<AAI>() != null) {
              Object.Destroy(self.GetComponent<AAI>());
              MoveToTargetAI ai1 = self.AddComponent<MoveToTargetAI>();
              ai1.target = target;
              // targetPos is captured once, at the moment the order is given.
              ai1.targetPos = target.transform.position;

              IndicateTarget.create(self, target, target.transform.position, false);
            }
          }else if(self.GetComponentInChildren<AirObject>() != null) {
            Object.Destroy(self.GetComponent<AAI>());
            AirObjectMoveToTargetAI ai2 = self.AddComponent<AirObjectMoveToTargetAI>();
            ai2.target = target;
            ai2.targetPos = target.transform.position;

            IndicateTarget.create(self, target, target.transform.position, false);
          }
        return true;
      }else {
        return false;
      }
    }else if(!isMove && weapon != null) {
      //如果是非移动建筑并且目标可射击
      bool can = true;
      // A building can't move closer, so it needs the target to be both attackable and already in
      // range.
      if(!weapon.canAttackTarget(target)) {
        can = false;
      }
      if(!weapon.isTargetInRange(target)) {
        can = false;
      }

      if(can) {
        IndicateTarget.create(self, target, target.transform.position, false);
        if(self.GetComponent<AAI>() != null) {
          Object.Destroy(self.GetComponent<AAI>());
        }
        // The target is stored on the weapon before ImmovableObjectAttackAI is added.
        weapon.targetInRange = target;
        self.AddComponent<ImmovableObjectAttackAI>();
        return true;
      } else {
        return false;
      }
    }
    return false;
  }
}

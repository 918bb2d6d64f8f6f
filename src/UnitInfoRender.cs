/*
 * Fills a unit info row with the unit's name, description and icon. The background is tinted blue
 * for team 1 and red for any other team.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnitInfoRender : ARender
{
	public Color red;
	public Color blue;
	protected override void refreshView(){
		base.refreshView ();
		UnitVO vo = data as UnitVO;
		transform.Find ("info/nameTxt").GetComponent<Text> ().text = vo.name;
		transform.Find ("info/descTxt").GetComponent<Text> ().text = vo.desc;
		transform.Find ("icon/sprite").GetComponent<Image> ().sprite = vo.icon;
		transform.GetComponent<Image> ().color = vo.team == 1 ? blue : red;
	}
}

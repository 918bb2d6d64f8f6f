/*
 * Builds a paged tutorial popup from a prefab. Each page shows a localized title and description
 * keyed by the page index, plus the picture at that index. The previous, next and close buttons
 * are switched according to the page position. The optional callback given to create runs when the
 * view is destroyed and is then cleared.
 */
using UnityEngine;
using UnityEngine.UI;
public class TutoView : MonoBehaviour
{
	public Button nextBtn;
	public Button closeBtn;
	public Button preBtn;
	public Text txt;
	public Text title;
	public Image pic;
	public Sprite[] pictures;
	public int currentPage = 0;
	System.Action _callBack;
	// Use this for initialization
	public static TutoView create(System.Action callBack){
		GameObject prefab = Resources.Load<GameObject> ("ui/TutoView");
		GameObject v = GameObject.Instantiate<GameObject>(prefab);
		v.GetComponent<TutoView> ()._callBack = callBack;
		return v.GetComponent<TutoView> ();
	}
	/// <summary>
	/// The page count comes from the pictures array, so text keys must exist for indices 0 to
	/// pictures.Length - 1.
	/// </summary>
	int maxPages{
		get{
			return pictures.Length;
		}
	}
	void Start ()
	{
		refreshView ();
		// Marks the tutorial as seen as soon as it opens.
		Cookie.save ("TUTO", "1");
	}

	public void onNextPage(){
		currentPage++;
		if (currentPage >= maxPages - 1) {
			currentPage = maxPages - 1;
		}
		refreshView ();
		SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
	}
	public void onPrePage(){
		currentPage--;
		if (currentPage < 0) {
			currentPage = 0;
		}
		refreshView ();
		SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
	}
	public void onClose(){
		GameObject.Destroy (gameObject);
		SoundManager.playSoundNoLimit(SoundManager.instance.btnClick);
	}

	void refreshView(){
		closeBtn.gameObject.SetActive (false);
		nextBtn.gameObject.SetActive (true);
		preBtn.gameObject.SetActive (true);
		if (currentPage == 0) {
			preBtn.gameObject.SetActive (false);
		}else if(currentPage >= maxPages - 1){
			nextBtn.gameObject.SetActive (false);
			closeBtn.gameObject.SetActive (true);
		}
		title.text = LM.getText ("tutoName" + currentPage);
		txt.text = LM.getText ("tutoDesc" + currentPage);
		pic.sprite = pictures [currentPage];
	}
	void OnDestroy(){
		if (_callBack != null) {
			_callBack ();
		}
		_callBack = null;
	}
}

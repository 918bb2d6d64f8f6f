using UnityEngine;

/// <summary>
/// Pinch zoom for two touches, limited to between min and max times the starting size.
/// </summary>
public class ZoomControler : MonoBehaviour {
  public Camera cam;
  public float maxOrthographicSize = 0;
  private float _baseSize;
  private float _baseFov;
  public float min = 0.5f;
  public float max = 2.0f;

  public float perspectiveZoomSpeed = 0.5f;        // The rate of change of the field of view in perspective mode.
  public float orthoZoomSpeed = 0.08f;        // The rate of change of the orthographic size in orthographic mode.

  void Start() {
    // Without multitouch the component turns itself off, so Update never runs.
    if(!Input.multiTouchEnabled) {
      enabled = false;
    }
    if(cam.orthographic) {
      // The base size is read once here, and getZoomRatio and the clamp both rely on it. A camera
      // that starts in perspective leaves it at zero and keeps its field of view instead.
      _baseSize = cam.orthographicSize;
    } else {
      _baseFov = cam.fieldOfView;
    }
  }

  public float getZoomRatio() {
    return cam.orthographicSize / _baseSize;
  }

  public bool isZooming {
    get {
      if(Input.multiTouchEnabled) {
        if(Input.touchCount < 2) {
          return false;
        }
        return true;
      }
      return false;
    }
  }
  void Update() {
    if(Input.touchCount == 2) {
      // Store both touches.
      Touch touchZero = Input.GetTouch(0);
      Touch touchOne = Input.GetTouch(1);

      // Find the position in the previous frame of each touch.
      Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
      Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

      // Find the magnitude of the vector (the distance) between the touches in each frame.
      float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
      float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

      // Find the difference in the distances between each frame.
      float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

      if(cam.orthographic) {
        cam.orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed;
        cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, min * _baseSize, max * _baseSize);
        // maxOrthographicSize is a further cap that applies only when it is above zero.
        if(maxOrthographicSize > 0 && cam.orthographicSize > maxOrthographicSize) {
          cam.orthographicSize = maxOrthographicSize;
        }
      } else {
        cam.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;
        // In perspective mode min and max are ratios of the starting field of view.
        cam.fieldOfView = Mathf.Clamp(cam.fieldOfView, min * _baseFov, max * _baseFov);
      }
    }
  }
}

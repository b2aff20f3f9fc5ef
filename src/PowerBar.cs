/*
 * Drives the dismount power meter shown as a sprite fill. While the dismount button is held,
 * Update sweeps Value back and forth between 0 and 1, and releasing it starts the simulation with
 * that value. prepare, propsplacing and simulating choose which of the dismount, reset and ready
 * buttons each phase shows.
 */
using UnityEngine;

public class PowerBar : MonoBehaviour {
		public float Value {
				get {
						return imageSprite.fillAmount;
				}
				set {
						imageSprite.fillAmount = Mathf.Clamp01 (value);
				}
		}
		public UISprite imageSprite;
		private bool down = false;
        private int side = 0;

		public GameObject dismount, reset, ready;

  private GameController gc;

  // Use this for initialization
  void Start()
  {
    gc = GameController.instance;
    Value = 0;
    down = false;
    prepare();
  }
  
  // Update is called once per frame
  void Update()
  {
    if (down) {
      // The fill moves 1.8 per second, a full sweep in about 0.56 seconds. side starts at 0, so
      // with Value 0 the first held frame only sets it to 1.
      Value = Value + side * 1.8f * Time.deltaTime;
      if (Value >= 1) {
        side = -1;
      } else if (Value <= 0) {
        side = 1;
      }
    }
  }

  public void prepare()
  {
    Value = 0;
    CancelInvoke("ShowReset");
    dismount.SetActive(true);
    reset.SetActive(false);
    ready.SetActive(false);
  }

  public void simulating()
  {
    dismount.SetActive(false);
    ready.SetActive(false);

		// reset appears 10 seconds into a simulation unless prepare cancels the pending call.
		Invoke ("ShowReset", 10f);
  }

	private void ShowReset(){
		reset.SetActive (true);
	}

  public void propsplacing()
  {

    dismount.SetActive(false);
    reset.SetActive(false);
    ready.SetActive(true);


  }

  public void dismountDown()
  {
    down = true;
  }

  public void dismountUp()
  {
    down = false;

    gc.startSimulate(this.Value);
  }

  public void resetDismount()
  {
    gc.resetSimulate();
  }

  public void readyDismount()
  {
    gc.readySimulate();
  }

}

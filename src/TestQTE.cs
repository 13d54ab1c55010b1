/*
 * Shows a hidden UI image when start_qte runs, then keeps it over a named scene object by
 * projecting that object through the cinema camera each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestQTE : Singleton<TestQTE>
{
		GameObject target;
		string qte_01 = "Bip001 Hand R1";

		// Use this for initialization
		void Start () {
				instance = this;
				this.GetComponent<Image>().enabled = false;
		}
		
		// Update is called once per frame
		void Update () {
				if(target && GameManager.instance.cinemaCamera != null){
						Vector3 v = GameManager.instance.cinemaCamera.WorldToScreenPoint(target.transform.position);
						transform.position = v;
				}
		}

		public void start_qte(){

				// GameObject.Find returns null when no active object has this name, so Update then
				// leaves the image where it is.
				target = GameObject.Find(qte_01);
				this.GetComponent<Image>().enabled = true;
		}
}

/*
 * Fills three text fields with a stat's label, value and second value, each looked up through
 * StatManager.Instance when SetValues is called.
 */
using UnityEngine;
using UnityEngine.UI;
public class MapStatItem : MonoBehaviour {

		public Text statName;
		public Text value;
		public Text secondValue;	
		StatManager.Stats myStat;

    // Use this for initialization
    void Start () {
					
    }
    
    // Update is called once per frame
    void Update () {
        
    }

		public void SetValues(StatManager.Stats stat){
				myStat = stat;
				statName.text = StatManager.Instance.StatLabel (myStat);
				value.text = StatManager.Instance.StatValue (myStat);
				secondValue.text = StatManager.Instance.StatSecondValue (myStat);
		}
}

/*
 * Measures frame rate for about 20 seconds and stores a quality level from it in the "advanced0"
 * preference. Update counts frames over windows of about 0.5 seconds and folds some of the window
 * rates into a running mean. A coroutine started in Start reads that mean, saves the level and
 * destroys the object.
 */
using UnityEngine;
using System.Collections;
public class CheckFrameRate : MonoBehaviour
{
	int m_frameCounter = 0;
	float m_timeCounter = 0.0f;
	public float m_lastFramerate = 0.0f;
	public float m_refreshTime = 0.5f;
	/// <summary>
	/// The mean starts at 30 with weight 1, so early readings are pulled toward 30.
	/// </summary>
	public float m_Average=30;
	int average_count=1;
	
	public void calculateAverage(float val)
	{
		// Running mean. For example, a mean of 30 over 1 sample plus a reading of 60 gives
		// (30*1+60)/2 = 45, and the count becomes 2.
		m_Average=(m_Average*average_count +val)/(average_count+1); 
		average_count++;
	}
	// Update is called once per frame
	void Update ()
	{
		if (m_timeCounter < m_refreshTime)
		{
			m_timeCounter += Time.deltaTime;
			m_frameCounter++;
		} else {

			//This code will break if you set your m_refreshTime to 0, which makes no sense.
			m_lastFramerate = m_frameCounter/m_timeCounter;
			m_frameCounter = 0;
			m_timeCounter = 0.0f;
			
			// Values 41 to 99 pass, so about 59 percent of the windows are added to the mean.
			if (Random.Range (0, 100) > 40) {

				calculateAverage(m_lastFramerate);
			}
		}
	}
	
	IEnumerator changeSetting(){
		yield return new WaitForSeconds(20);
		// A mean below 30 stores level 0, 30 to 43 stores level 1, and above 43 stores level 2.
		if(m_Average<=43)
		{
			if(m_Average<30){PlayerPrefs.SetInt("advanced0",0);}
			else
			{
			PlayerPrefs.SetInt("advanced0",1);
			}
		}
		else
		{
			PlayerPrefs.SetInt("advanced0",2);
		}
		yield return new WaitForSeconds(4);
		Destroy (gameObject);
	}
	void Start () {
		StartCoroutine(changeSetting());
	}
}

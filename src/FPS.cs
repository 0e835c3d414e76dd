/*
 * Measures the frame rate over updateInterval seconds of real time and switches anti-aliasing
 * between 0 and 2.
 */
using UnityEngine;


public class FPS : MonoBehaviour {
	
	public float updateInterval = 2.0f;
	
	public int q_lvl=0;
	
	private double lastInterval;
	
	private int frames = 0;
	private float fps;
	void Start() {
		q_lvl = QualitySettings.antiAliasing;
		lastInterval = Time.realtimeSinceStartup;
		frames = 0;
	}

	void Update() {
		++frames;
		float timeNow = Time.realtimeSinceStartup;
		if (timeNow > lastInterval + updateInterval) {
			// For example, 120 frames over 2.5 seconds gives 48 fps.
			fps = (float) (frames / (timeNow - lastInterval))  ;
			frames = 0;
			lastInterval = timeNow;
			
			SetQuality();
		}
	}

	public void SetQuality(){
		// Between 28 and 40 fps the setting is left alone.
		if(fps > 40){
			setQLVL(true);
		} else if(fps < 28){
			setQLVL(false);
		}
		
	}
	
	private void setQLVL(bool isUp){
		
		int val =  q_lvl;
		
		// Any starting level other than 0 or 2 passes through unchanged and is never altered.
		switch(val){
			case 0 : 	val = isUp ? 2 : 0;
						break;
			case 2 :	val = isUp ? 2 : 0;
						break;
		}
		
		
		
		if(val != q_lvl){
			q_lvl = val;
			QualitySettings.antiAliasing = q_lvl;
		}
		
	}
	
}

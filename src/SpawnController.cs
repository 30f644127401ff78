/*
 * Runs enemy waves. startNewWave rolls the next wave's type, size, spawn interval and stat
 * bonuses, then starts startWave. That coroutine waits up to 10 seconds or until the start button
 * is pressed, then spawns the enemies one per interval at the Spawn tile. Health, defence and
 * speed bonuses build up across waves in fields. The first button press starts the first wave;
 * later presses only cut the countdown short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpawnController : MonoBehaviour
{

	public int waveCounter = 0;
	public int waveAmount = 5;
	/// <summary>
	/// Holds the base size before type adjustments, so halving one wave does not shrink later ones.
	/// </summary>
	public int previousWave = 5;
	private Transform spawnPoint;

	public int killed = 0;

	private float spawnTimer = 1f;
	private float previousSpawnTimer = 1f;
	public int addHP = 0;
	public int def = 0;
	private float moveSpeed = 0f;

	public int enemyValue;

	private int enemyType;
	public bool dontLoad = false;

	private bool isStart = false;

	public GameObject startWaveText;

	private bool startWaveButton = false;

	public void startNewWave()
	{

		waveCounter++;

		waveAmount = previousWave;
		// Integer Random.Range excludes its upper bound, so campaign waves add 0 and free mode
		// adds 0 or 1.
		waveAmount += Random.Range(0, StartGame.isCompany ? 1 : 2);
		previousWave = waveAmount;


		if (waveCounter >25 && Random.Range(0, 6) == 0)// чтобы появились враги после 25 волны с доп интеллектом
        {
			// After wave 25 each wave has a 1 in 6 chance of type 4 or 5.
			enemyType = Random.Range(4, 6);
        }
		else
        {
			enemyType = Random.Range(0, 4);
        }

		if (waveCounter != 0 && waveCounter % 20 == 0)//босс
        {
			enemyType = 6;
			waveAmount = waveAmount / 5;
        }

		addHP += 1;

		// After wave 15, defence shifts by -1, 0 or +1 each wave.
		def += waveCounter>15? Random.Range(-1,2):0;

		moveSpeed += 0.02f;

		enemyValue = Random.Range(3, 8);
		

		// The interval shrinks by 0.02 per wave from its unclamped previous value; only the copy
		// used now is clamped at 0.1.
		spawnTimer = previousSpawnTimer;
		spawnTimer -= 0.02f;
		previousSpawnTimer = spawnTimer;
		if (spawnTimer < 0.1f)
		{
			spawnTimer = 0.1f;
		}
		// Types 1, 2, 4 and 5 are halved, and 4 and 5 halved again, so 8 becomes 2 for type 4.
		// Type 3 gets 20% more enemies. Bosses number waveCounter / 20, so wave 40 has 2.
		if (enemyType == 1 || enemyType == 2 || enemyType==4 || enemyType == 5)
		{
			waveAmount = waveAmount / 2;
		}
		else if (enemyType == 3)
		{
			waveAmount = (int)(waveAmount * 1.2f);
			if (spawnTimer > 0.2f) spawnTimer = 0.2f;
		}
		else if (enemyType == 6)
        {
			waveAmount = waveCounter / 20;
        }
		if (enemyType == 4 || enemyType == 5)
        {
			waveAmount = waveAmount / 2;
        }
		if (waveAmount <= 0)
		{
			waveAmount = 1;
		}



		StartCoroutine(startWave());
		killed = 0;

	}
	public void shadeButton()
	{
		startWaveText.transform.parent.GetComponent<Image>().color = new Color(startWaveText.transform.parent.GetComponent<Image>().color.r, startWaveText.transform.parent.GetComponent<Image>().color.g, startWaveText.transform.parent.GetComponent<Image>().color.b, 0.4f);
		startWaveText.transform.parent.GetChild(1).GetComponent<Image>().color = new Color(startWaveText.transform.parent.GetChild(1).GetComponent<Image>().color.r, startWaveText.transform.parent.GetChild(1).GetComponent<Image>().color.g, startWaveText.transform.parent.GetChild(1).GetComponent<Image>().color.b, 0.4f);
	}
	public void unshadeButton()
	{
		startWaveText.transform.parent.GetComponent<Image>().color = new Color(startWaveText.transform.parent.GetComponent<Image>().color.r, startWaveText.transform.parent.GetComponent<Image>().color.g, startWaveText.transform.parent.GetComponent<Image>().color.b, 0.66f);
		startWaveText.transform.parent.GetChild(1).GetComponent<Image>().color = new Color(startWaveText.transform.parent.GetChild(1).GetComponent<Image>().color.r, startWaveText.transform.parent.GetChild(1).GetComponent<Image>().color.g, startWaveText.transform.parent.GetChild(1).GetComponent<Image>().color.b, 1);
		startWaveButton = false;
	}
	/// <summary>
	/// On the first press startNewWave runs the coroutine up to its first yield before the flag is
	/// set, so the countdown ends on the next frame.
	/// </summary>
	public void setStartWaveButton()
	{
		if (!isStart)
		{
			isStart = true;
			startNewWave();
		}
		startWaveButton = true;
	}

	IEnumerator startWave()
	{
		if (dontLoad)
		{
			yield break;
		}
		int i = 0;
		float timer = 10f;
		// The countdown shows whole seconds, truncated.
		while (!startWaveButton && timer >= 0)
		{
			timer -= Time.deltaTime;
			startWaveText.GetComponent<Text>().text = (int)timer + "";
			yield return new WaitForEndOfFrame();

		}
		startWaveButton = false;

		startWaveText.GetComponent<Text>().text = "";
		startWaveText.transform.parent.GetChild(2).GetComponent<Text>().text = waveCounter + "";
		string enemyName = "";
		// Type 0 loads Usuall; other types load E plus type + 1, so type 6 loads E7.
		if (enemyType == 0)
        {
			enemyName = "Usuall";
		}
        else
        {
			enemyName = "E" + (enemyType + 1);
		}

		shadeButton();
		PlayerPrefs.SetFloat("S2", PlayerPrefs.GetFloat("S2") + 1);
		// S0 keeps the highest waveCounter reached so far.
		if (waveCounter > PlayerPrefs.GetFloat("S0"))
        {
			PlayerPrefs.SetFloat("S0", waveCounter);
        }
		while (i < waveAmount)//спавним волну
		{
			if (spawnPoint == null)
				spawnPoint = GameObject.Find("Spawn(Clone)").transform;

			GameObject enemy = Instantiate(Resources.Load("Prefabs/Enemy/" + enemyName) as GameObject);
			enemy.transform.SetParent(GameObject.Find("Enemies").transform);
			enemy.name = "usuall";
			float scale = 0;
			if (enemyType != 3)
			{
				enemy.transform.localScale = new Vector3(3, 3, 3);
			}
			else
			{
				scale = Random.Range(1.1f, 3.1f);
				enemy.transform.localScale = new Vector3(scale, scale, scale);
			}

			// Multiplication binds before the shift, so health gains (waveCounter × base) / 4 plus
			// addHP; wave 4, base 10 and addHP 4 add 14, giving 24.
			enemy.GetComponent<HealthManager>().maxHealth += (waveCounter * (int)enemy.GetComponent<HealthManager>().maxHealth >> 2) + addHP;
			enemy.GetComponent<HealthManager>().def += def;

			if (enemyType==3)
            {
				// These multipliers apply after the wave bonus, so they scale it too.
				enemy.GetComponent<HealthManager>().maxHealth *= 0.5f;
			}
			if (StartGame.map =="1")
            {
				enemy.GetComponent<HealthManager>().maxHealth *= 0.5f;
			}
			if (StartGame.map == "2")
			{
				enemy.GetComponent<HealthManager>().maxHealth *= 0.7f;
			}
			// Value grows by the same quarter rule: wave 4 and value 5 add 5.
			enemy.GetComponent<HealthManager>().value += waveCounter * enemy.GetComponent<HealthManager>().value >> 2;

			enemy.transform.position = spawnPoint.localPosition;
			enemy.GetComponent<Movement>().moveSpeed += moveSpeed;

			i++;
			// Enemies within one wave are spaced by the interval rolled in startNewWave.
			yield return new WaitForSeconds(spawnTimer);
		}
	}
}

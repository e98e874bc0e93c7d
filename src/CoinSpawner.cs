/*
 * Prebuilds a ring of hidden coins, and optionally a healer above each, at Start, then reveals
 * them on demand with outward impulses. Spawning picks healers over coins with a chance set by the
 * GameMaster's current Health, and ResetSpawner puts every pooled object back in its starting
 * slot, hidden and restored, so the same pool can be spawned again.
 */
using UnityEngine;

public class CoinSpawner : MonoBehaviour {
	enum SpawnKind{
		coins,
		coinsAndHealers,
		healers
	}
	[SerializeField]
	SpawnKind kind = SpawnKind.coinsAndHealers;

	[SerializeField]
	GameObject coinPrefab, healerPrefab;

	public int coinQuantity ;
	[SerializeField]
	int healerQuantity;

	[SerializeField]
	Vector3 impulseForce = new Vector3 (0, 4.5f, 1);

	public float radius = 1;
    [SerializeField]
    float healerProbability = .5f;
    [SerializeField]
    float normalHealerProbability = .15f;
	public bool canSpawnHealer;
	System.Collections.Generic.List<GameObject> hiddenCoins = new System.Collections.Generic.List<GameObject> ();
	System.Collections.Generic.List<GameObject> hiddenHealers = new System.Collections.Generic.List<GameObject> ();
	System.Collections.Generic.List<Vector3> impulses = new System.Collections.Generic.List<Vector3> ();

	// Use this for initialization
	void Start () {
		hiddenCoins.Clear ();
		hiddenHealers.Clear ();
		impulses.Clear ();

		// coinQuantity must be at least 1. With integer division, 7 coins give a 51 degree step,
		// so the slots sit at 0, 51 ... 306 degrees around the up axis.
		int angle = 360 / coinQuantity;
		Vector3 startDir = transform.right;
		for (int i = 0; i < coinQuantity; i++) {
			startDir = Quaternion.AngleAxis (angle * i, Vector3.up) * transform.right;
			GameObject newCoin = Instantiate (coinPrefab, transform);
			newCoin.SetActive (false);
			// A single coin sits at the centre instead of on the radius.
			newCoin.transform.position = coinQuantity == 1 ? transform.position : transform.position + startDir * radius;
			hiddenCoins.Add (newCoin);
            if(canSpawnHealer) {
			GameObject newHealer = Instantiate (healerPrefab, transform);
			newHealer.SetActive (false);
			newHealer.transform.position = coinQuantity == 1 ? transform.position + Vector3.up * .6f : transform.position + startDir * radius + Vector3.up * .6f;
			hiddenHealers.Add (newHealer);
            }
			// Each slot's impulse is impulseForce turned to face outward along that slot's
			// direction; with the default (0, 4.5, 1) the coin pops up 4.5 and out 1.
			impulses.Add (Quaternion.LookRotation (startDir) * impulseForce);
		}
	}

	public void ResetSpawner () {
		int angle = 360 / coinQuantity;
		Vector3 startDir = transform.right;
		foreach (var hidden in hiddenCoins) {
			hidden.GetComponent<IRestorable> ().Restore ();
			Rigidbody rb = hidden.GetComponent<Rigidbody> ();
			Vector3 zero = Vector3.zero;
			hidden.GetComponent<Rigidbody> ().angularVelocity = zero;
			rb.velocity = zero;
			hidden.transform.rotation = Quaternion.identity;
			hidden.transform.position = coinQuantity == 1 ? transform.position : transform.position + startDir * radius;
			hidden.SetActive (false);
			// Steps the direction by the same angle per coin, giving the same positions Start
			// computed from the index.
			startDir = Quaternion.AngleAxis (angle, Vector3.up) * startDir;
		}
		startDir = transform.right;
		foreach (var hidden in hiddenHealers) {
			hidden.GetComponent<IRestorable> ().Restore ();
			hidden.SetActive (false);
			hidden.transform.position = coinQuantity == 1 ? transform.position + Vector3.up * .6f : transform.position + startDir * radius + Vector3.up * .6f;
			startDir = Quaternion.AngleAxis (angle, Vector3.up) * startDir;
		}
	}

	public void SpawnCoins () {
		SpawnCoinsAndHealers ();
	}

	public void SpawnCoinsAndHealers () {
		if (GetComponent<Collider> () != null) {
			GetComponent<Collider> ().enabled = false;
		}

		// A healerQuantity of 0 lets every slot become a healer, up to coinQuantity.
		int healers = healerQuantity == 0 ? coinQuantity : healerQuantity;
		float healProb = Random.value;
		float health = Singleton<GameMaster>.main.Health;
		float healerChance = 0;
		switch (kind) {
			case SpawnKind.coinsAndHealers:
				// Health below 2 uses healerProbability, below 4 the lower
				// normalHealerProbability, otherwise none; e.g. Health 3 with defaults gives 0.15.
				healerChance =  health < 2 ? healerProbability : health < 4 ? normalHealerProbability : 0;
				break;
			case SpawnKind.healers:
				healerChance = 1;
				break;
			default:
				break;
		}

		if (hiddenCoins.Count == 1) {
			if (canSpawnHealer && healProb < healerChance) {
				hiddenHealers[0].transform.rotation = Quaternion.identity;
				hiddenHealers[0].SetActive (true);
			} else {
				hiddenCoins[0].transform.rotation = Quaternion.identity;
				hiddenCoins[0].SetActive (true);
				// A lone coin is pushed straight up with only impulseForce.y, since its slot has
				// no outward direction.
				hiddenCoins[0].GetComponent<Rigidbody> ().AddForce (Vector3.up * impulseForce.y, ForceMode.Impulse);
			}
		} else {
			for (int i = 0; i < coinQuantity; i++) {
				// canSpawnHealer is tested first because hiddenHealers stays empty without it;
				// each slot rolls separately, the first using the roll made before the loop.
				if (canSpawnHealer && healProb < healerChance && healers > 0) {
					hiddenHealers[i].transform.rotation = Quaternion.identity;
					hiddenHealers[i].SetActive (true);
					healers--;
				} else {
					hiddenCoins[i].transform.rotation = Quaternion.identity;
					hiddenCoins[i].SetActive (true);
					hiddenCoins[i].GetComponent<Rigidbody> ().AddForce (impulses[i], ForceMode.Impulse);
				}
				healProb = Random.value;
			}
		}
	}
}

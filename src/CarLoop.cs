/*
 * Spawns cars from a weighted pool onto weighted paths at a jittered interval, up to a cap. Each
 * car follows its path with iTween. When its tween completes, the car is removed from the list and
 * destroyed, which frees a slot.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CarChoice
{
    public GameObject Car;
    /// <summary>
    /// Chance out of 100 for this prefab, tried in array order.
    /// </summary>
    public int percent;
}

	public class CarLoop : MonoBehaviour {

    public float speed, timeBetweenCars, timevariation;
    public int maxNumberOfCars;
    public PathChoice[] paths;
    public CarChoice[] carpool;
    float cooldown;
    /// <summary>
    /// Live cars. The count is compared to maxNumberOfCars, and finished cars are removed.
    /// </summary>
    List<GameObject> carList = new List<GameObject>();

    void Start()
    {
        InitObject();
    }

    void InitObject()
    {
        // Starting offset within ±timevariation/10. Update's reset replaces this value on
        // timer-driven spawns.
        cooldown = Random.Range((timevariation * -1) / 10, timevariation / 10);
        // At the cap no car spawns, but the timer still restarts.
        if (carList.Count < maxNumberOfCars)
        {
            GameObject Car = (GameObject)Instantiate(ChooseCar());
            string chosenPath = ChoosePath();
            // The car starts on the path's first node before iTween is initialised on it.
            Car.transform.position = iTweenPath.GetPath(chosenPath)[0];
            iTween.Init(Car);
            carList.Add(Car);

            // Passes the car itself as the completion parameter, so ClearObject knows which car to
            // remove.
            iTween.MoveTo(Car, iTween.Hash("path", iTweenPath.GetPath(chosenPath), "speed", speed, "easetype", iTween.EaseType.linear, "orienttopath", true, "looktime", 2, "oncomplete", "ClearObject", "oncompleteparams", Car, "oncompletetarget", gameObject));
        }
    }

    void ClearObject(GameObject car)
    {
        carList.Remove(car);
        Destroy(car);
    }

    void Update()
    {
        // Counts up one unit per timeBetweenCars seconds. With timeBetweenCars 4 and timevariation
        // 2, the offset is −0.2 to 0.2, giving gaps of 3.2 to 4.8 s.
        cooldown += Time.deltaTime / timeBetweenCars;
        if (cooldown > 1)
        {
            InitObject();
            cooldown = Random.Range((timevariation * -1) / 10, timevariation / 10);
        }
    }

    string ChoosePath()
    {
        int currentBase = 100;
        int random;
        string chosenPath = string.Empty;

        for (int i = 0; i < paths.Length; i++)
        {
            random = Random.Range(0, currentBase);

            if (random < paths[i].percent)
            {

                chosenPath = paths[i].pathName;
                break;
            }
            else
            {
                currentBase -= paths[i].percent;
            }
        }
        if (chosenPath == string.Empty)
        {
            chosenPath = paths[0].pathName;
        }

        return chosenPath;
    }

    GameObject ChooseCar()
    {
        // Same conditional draw as ChoosePath. A picked entry with no prefab also falls back to
        // the first.
        int currentBase = 100;
        int random;
        GameObject chosenCar = null;

        for (int i = 0; i < carpool.Length; i++)
        {
            random = Random.Range(0, currentBase);

            if (random < carpool[i].percent)
            {

                chosenCar = carpool[i].Car;
                break;
            }
            else
            {
                currentBase -= carpool[i].percent;
            }
        }
        if (chosenCar == null)
        {
            chosenCar = carpool[0].Car;
        }

        return chosenCar;
    }
}

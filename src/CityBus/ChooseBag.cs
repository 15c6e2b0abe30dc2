/*
 * Shows one randomly chosen bag from allBags and hides all the others when the object starts.
 */
using UnityEngine;

namespace CityBus
{
    public class ChooseBag : MonoBehaviour
    {
        public GameObject[] allBags;

        private void Start()
        {
            // The integer Random.Range excludes its upper bound, so the index runs from 0 to
            // Length - 1. An empty array makes the last line throw.
            int randomBagIndex = Random.Range(0, allBags.Length);

            for (int i = 0; i < allBags.Length; i++)
            {
                allBags[i].SetActive(false);
            }

            allBags[randomBagIndex].SetActive(true);
        }
    }
}

/*
 * Gives a one-time cash reward: CollectGift marks the gift collected and hides its indicator, and
 * for the Cash type adds cash to the saved total, shows the particle and destroys the object 2.5
 * seconds later.
 */
using UnityEngine;
using System.Collections;

public class GiftCollecter : MonoBehaviour {

    [System.Serializable]
    public class Gift
    {
        [Header("-----------------------Common---------")]
        public GameObject indicator;
        public GameObject cashParticle;

        [Header("-----------------------Cash------------")]
        public int cash = 100;

    }

    public enum GiftType
    {
        Cash,
        Gold
    }
    public GiftType giftType;
    /// <summary>
    /// KS_MissionManager checks this flag before calling CollectGift, so repeat trigger contacts
    /// are ignored.
    /// </summary>
    public bool isCollected = false;

    public Gift gifts;
	void Start () {
       
    }
    public void CollectGift()
    {
        
        isCollected = true;
        gifts.indicator.SetActive(false);
        if (giftType.Equals(GiftType.Cash))
        {
            StartCoroutine(CashGift());
        }
    }
    
    IEnumerator CashGift()
    {
        KS_GameController.Instance.SetTotalCash(gifts.cash);
        gifts.cashParticle.SetActive(true);

        yield return new WaitForSeconds(2.5f);
        Destroy(gameObject);
        StopCoroutine("CashGift");
    }
}

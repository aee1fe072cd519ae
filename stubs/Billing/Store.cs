// Stand-in for the app-store billing plugin (Store.instance). Built into the game's assembly, as
// it names the game's purchase delegates. Nothing is paid: a purchase fails and a restore finds
// nothing, unless a test has marked the product paid with MarkPaid. As the store's own, its
// answers come on a later frame.
using System.Collections.Generic;
using UnityEngine;

public class Store
{
    private static Store _instance = null;
    public static Store instance
    {
        get
        {
            if (_instance == null) _instance = new Store();
            return _instance;
        }
    }

    private List<string> paid = new List<string>();

    /// <summary>
    /// For a test's own call only: the next PayPack of inappId succeeds, once.
    /// </summary>
    public void MarkPaid(string inappId)
    {
        paid.Add(inappId);
    }

    public void PayPack(string inappId, purchaseCompliteDelegate complete, purchaseErrorDelegate error)
    {
        answerLater(delegate ()
        {
            if (paid.Remove(inappId))
            {
                complete(inappId);
            }
            else
            {
                error();
            }
        });
    }

    public void RestorePurchases(purchaseCompliteDelegate complete, purchaseErrorDelegate error, restoreEndDelegate end)
    {
        answerLater(delegate () { end(); });
    }

    private void answerLater(System.Action answer)
    {
        new GameObject("Store").AddComponent<StoreAnswer>().answer = answer;
    }

    private class StoreAnswer : MonoBehaviour
    {
        public System.Action answer;

        void Update()
        {
            Destroy(gameObject);
            answer();
        }
    }
}

/*
 * Shows a notification marker whenever any hero product in the store is still locked, checked at
 * Start and on request.
 */
using UnityEngine;
using System;

[Serializable]
public class ShopNotificationDisplay : MonoBehaviour
{
    [SerializeField]
    GameObject notificationObject;

    private void Start()
    {
        CheckForNotification();
    }

    public void CheckForNotification()
    {
        bool notification = false;

        StoreProduct[] products = Manager<StoreManager>.Instance.GetProductsByType(StoreProductType.Hero);
        for(int i = 0; i < products.Length; i++)
        {
            // One locked hero is enough; an empty product list leaves the marker hidden.
            if(!products[i].IsUnlocked())
            {
                notification = true;
            }
        }

        notificationObject.SetActive(notification);
    }
}

/*
 * Builds the shop. SetupUI places the selected hero's model on the background, sets six package
 * buttons evenly on a circle, and shows the free-coins button only when offers are available,
 * wiring it to open them. On Android the Escape key closes the popup.
 */
using System.Collections;
using System.Collections.Generic;
using RandomUtils;
using UnityEngine;

public class ShopPopup : BasicPopup
{
    [SerializeField]
    private GameObject freeCoinsBtnGO;

    [SerializeField]
    private Transform package;

    [SerializeField]
    private ShopPackage shopPackage;

    [SerializeField]
    private AudioClip audioClip;

    [SerializeField]
    private GameObject bg;

    private AudioSource playingClip;

    private Definition def;

    public ShopPopup()
    {
    }

    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
        {
            OnClickClose(base.gameObject);
        }
    }

    public override void SetupUI(Hashtable pAttributeHash)
    {
        base.SetupUI(pAttributeHash);
        def = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(Manager.UserProfileManager.GetSelectedHero());
        GameObject heroModel = Manager.UpgradeManager.SetUpModel(def);
        heroModel.transform.parent = bg.transform;
        // The model moves to the Popup layer recursively, so all its children share that layer.
        Manager.UpgradeManager.SetLayerRecursively(heroModel, LayerMask.NameToLayer("Popup"));
        heroModel.transform.localPosition = new Vector3(124f, -409f, -1f);
        heroModel.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
        List<string> packageKeys = new List<string>();
        packageKeys.Add("package1");
        packageKeys.Add("package2");
        packageKeys.Add("package3");
        packageKeys.Add("package4");
        packageKeys.Add("package5");
        packageKeys.Add("package6");
        float radius = 200f;
        // An angle step of π/3 radians spaces the six packages 60 degrees apart on a radius of
        // 200, clockwise from the top: index 0 sits at (0, 200) and index 1 at about (173, 100).
        float angleStep = 1.0471976f;
        Vector2 center = Vector2.zero;
        int index = 0;
        foreach (string packageKey in packageKeys)
        {
            ShopPackage shopPackage = (ShopPackage)UnityEngine.Object.Instantiate(this.shopPackage);
            Transform packageTransform = shopPackage.gameObject.transform;
            packageTransform.parent = package;
            packageTransform.localScale = Vector3.one;
            // The position starts from Vector3.one, so z stays 1 and only x and y are replaced.
            Vector3 position = Vector3.one;
            position.x = center.x + radius * Mathf.Sin(angleStep * (float)index);
            position.y = center.y + radius * Mathf.Cos(angleStep * (float)index);
            packageTransform.localPosition = position;
            shopPackage.SetupPackage(packageKey, index);
            index++;
        }
        if (!Manager.M3Wrapper.HasOffers())
        {
            // Without offers the button is hidden and its collider is disabled as well.
            freeCoinsBtnGO.SetActive(false);
            freeCoinsBtnGO.collider.enabled = false;
        }
        else
        {
            UIButtonEventDispatcher component = freeCoinsBtnGO.GetComponent<UIButtonEventDispatcher>();
            if (component != null)
            {
                component.ClickHandler += FreeGemPressed;
            }
        }
        package.GetComponent<UITable>().Reposition();
    }

    public void FreeGemPressed(GameObject sender)
    {
        Debug.Log("on FreeGemPressed!!!");
        Manager.M3Wrapper.ShowOffers();
    }
}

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
        GameObject gameObject = Manager.UpgradeManager.SetUpModel(def);
        gameObject.transform.parent = bg.transform;
        Manager.UpgradeManager.SetLayerRecursively(gameObject, LayerMask.NameToLayer("Popup"));
        gameObject.transform.localPosition = new Vector3(124f, -409f, -1f);
        gameObject.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
        List<string> list = new List<string>();
        list.Add("package1");
        list.Add("package2");
        list.Add("package3");
        list.Add("package4");
        list.Add("package5");
        list.Add("package6");
        float num = 200f;
        float num2 = 1.0471976f;
        Vector2 vector = Vector2.zero;
        int num3 = 0;
        foreach (string item in list)
        {
            ShopPackage shopPackage = (ShopPackage)UnityEngine.Object.Instantiate(this.shopPackage);
            Transform transform = shopPackage.gameObject.transform;
            transform.parent = package;
            transform.localScale = Vector3.one;
            Vector3 position = Vector3.one;
            position.x = vector.x + num * Mathf.Sin(num2 * (float)num3);
            position.y = vector.y + num * Mathf.Cos(num2 * (float)num3);
            transform.localPosition = position;
            shopPackage.SetupPackage(item, num3);
            num3++;
        }
        if (!Manager.M3Wrapper.HasOffers())
        {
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

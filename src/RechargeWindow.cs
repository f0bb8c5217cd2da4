/*
 * Runs the diamond shop screen. Awake stores a static instance, caches the diamond label and the
 * exit button, and builds six goods entries. Slot 0 requests a rewarded ad through
 * TestAndroidCall. Slots 1 to 5 have their IAPButton disabled, and their Button listener only logs
 * the displayed price and count. Diamonds are added by GainDiamond, by GainDiamondAndUpdate, which
 * is capped by a per-instance counter, and by IAP_PayMent1 to IAP_PayMent5 with fixed amounts.
 * Exit closes the shop and reopens the main window only when no other overlay is active and the
 * scene is not Fight.
 */
using UnityEngine;
using UnityEngine.UI;
using Valmevia;
using UnityEngine.Purchasing;

public class RechargeWindow : Window
{
    private Button exit;
    private GameObject buy;
    private Text Number;
    private GameObject[] Goods;

    /// <summary>
    /// Remaining rewarded grants for this instance. GainDiamondAndUpdate decrements it, so from 10
    /// at the default of 5 the cap is 50 diamonds.
    /// </summary>
    int LimtOfWatchAD = 10;

    /// <summary>
    /// Set in Awake, so it is null before any RechargeWindow wakes and then refers to the most
    /// recently awakened one.
    /// </summary>
    private static RechargeWindow instance;

    public static RechargeWindow GetInstance()
    {
        return instance;
    }
    private void Awake()
    {
        instance = this;
        // Six slots, matching the six Goods children found in InitBtns.
        Goods = new GameObject[6];
        Number = transform.Find("gemstone/Number").GetComponent<Text>();
        exit = transform.Find("Exit").GetComponent<Button>();
        exit.onClick.AddListener(() =>
        {
            Exit();
        });
        InitBtns();
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        // Disables world clicks while the shop is shown; Exit calls OpenClick to restore them.
        MonoSingleton<MainManager>.Instance.CloseClick();
        UpdateDiamond();
    }
    void Exit()
    {
        Debug.Log("Exit");
        MonoSingleton<SoundManager>.Instance.PlayAudio("SE/button_back");
        MonoSingleton<WindowManager>.Instance.CloseWindow(WindowID.RechargeWindow, false);

        // The main window and clicks come back only when the equipment, bonus and game-over
        // windows are all inactive and the active scene is not "Fight"; otherwise the shop simply
        // closes.
        if (!MonoSingleton<WindowManager>.Instance.IsWindowActive(WindowID.EquipmentWindow) && !MonoSingleton<WindowManager>.Instance.IsWindowActive(WindowID.BonusWindow) && !MonoSingleton<WindowManager>.Instance.IsWindowActive(WindowID.GameOverWindow))
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Fight")
            {
                MonoSingleton<MainManager>.Instance.OpenClick();
                MonoSingleton<WindowManager>.Instance.OpenWindow(WindowID.MainWindow);
            }
        }
    }

    public void UpdateDiamond()
    {
        // Looks the player up on every call; if it is missing, the label keeps its old value.
        CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(EntityInterface.playerID) as CharacterPlayer;
        if (player != null)
        {
            Number.text = player.Diamond.ToString();
        }
    }

    /// <summary>
    /// 获得砖石
    /// </summary>
    /// <param name="num"></param>
    public void GainDiamond(int num = 4)
    {
        // Does not refresh the label, so IAP_PayMent1 to IAP_PayMent5 call UpdateDiamond
        // afterwards.
        Debug.Log("++++++++GainDiamond ++++++++"+ num);
        CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(1) as CharacterPlayer;
        if (player != null)
        {
            player.Diamond += num;
        }
    }

    /// <summary>
    /// 获得砖石并更新钻石界面数量
    /// </summary>
    /// <param name="num"></param>
    public void GainDiamondAndUpdate(int num = 5)
    {
        // Checked before the player lookup. The counter drops even when no player is found, so a
        // missed grant still uses up one of the allowed grants.
        if (LimtOfWatchAD <= 0)
        {
            return;
        }

        CharacterPlayer player = MonoSingleton<EntityManager>.Instance.FindEntity(1) as CharacterPlayer;
        if (player != null)
        {
            player.Diamond += num;
        }
        LimtOfWatchAD -= 1;
        UpdateDiamond();
    }

    void InitBtns()
    {
        for (int i = 0; i < 6; i++)
        {
            // Children are named from one, so i = 2 finds "Goods3" and its count label
            // "03/Text_01".
            Goods[i] = transform.Find("Goods" + (i + 1)).gameObject;
            Debug.Log("Goods" + i + ":  " + Goods[i] + "");
            // The buy field is reassigned on each pass and ends up referencing the last slot's
            // button.
            buy = Goods[i].transform.Find("Buy").gameObject;
            if (i>0)
            {
                // For paid slots, clicks are routed to the plain Button listeners instead of the
                // IAPButton; slot 0 keeps whatever the scene set.
                buy.transform.GetComponent<Button>().enabled = true;
                buy.transform.GetComponent<IAPButton>().enabled = false;
            }

            Debug.Log("buy" + i + ":  " + buy + "");
            // price and goodsCount are declared inside the loop, so each listener captures its own
            // slot's labels and reads their text at click time.
            Text price = buy.transform.Find("Price").gameObject.GetComponent<Text>();
            Text goodsCount = Goods[i].transform.Find("0" + (i + 1) + "/Text_01").gameObject.GetComponent<Text>();
            switch (i)
            {
                case 0:
                    Debug.Log("buy" + i);
                    buy.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        WatchAD();
                    });
                    break;
                case 1:
               
                    buy.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        OnPayBtnClicked(price.text, goodsCount.text);
                    });
                    break;
                case 2:
                    buy.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        OnPayBtnClicked(price.text, goodsCount.text);
                    });
                    break;
                case 3:
                    buy.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        OnPayBtnClicked(price.text, goodsCount.text);
                    });
                    break;
                case 4:
                    buy.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        OnPayBtnClicked(price.text, goodsCount.text);
                    });
                    break;
                case 5:
                    buy.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        OnPayBtnClicked(price.text, goodsCount.text);
                    });
                    break;
                default:
                    break;
            }
        }

    }
    private void WatchAD()
    {
        // Only asks TestAndroidCall to show an ad; no diamonds are added here.
        TestAndroidCall.GetInstance().OnShow_AD_RE_AAA();
    }
    private void OnPayBtnClicked(string price,string goodscount)
    {
            Debug.Log("点击购买钻石 价格"+ price + " 数量" + goodscount);

    }
    public void IAP_PayMent1()
    {
        // Adds 32 diamonds and refreshes the label; the other payment methods add 200, 480, 1056
        // and 5280 in the same way.
        Debug.Log("+++++++++++++++ IOS 内购测试 6++32++++++++++++");
        
        GainDiamond(32);
        UpdateDiamond();
    }
    public void IAP_PayMent2()
    {
        Debug.Log("+++++++++++++++ IOS 内购测试 30++200++++++++++++");
        
        GainDiamond(200);
        UpdateDiamond();
    }
    public void IAP_PayMent3()
    {
        Debug.Log("+++++++++++++++ IOS 内购测试 68++480++++++++++++");
       
        GainDiamond(480);
        UpdateDiamond();
    }
    public void IAP_PayMent4()
    {
        Debug.Log("+++++++++++++++ IOS 内购测试 128++1056++++++++++++");
        
        GainDiamond(1056);
        UpdateDiamond();
    }
    public void IAP_PayMent5()
    {
        Debug.Log("+++++++++++++++ IOS 内购测试 648++5280++++++++++++");
        
        GainDiamond(5280);
        UpdateDiamond();
    }

}

/*
 * Runs the role shop. Construction sorts Main.instance.roleModels and builds one holder per role
 * under the view's rolesContainer, with an unlocked model and, for locked roles, a locked model;
 * it also hooks unlocking and centring. Centring a child of childCenter runs OnSelectedRole, which
 * sets currentSelectRole and the price, score and button display. Purchases spend
 * Main.instance.totalGold and unlock through Main, and role 8866 is sorted first and serves as the
 * random-unlock entry. Navigation buttons detach their own listener, play buttonUiAnimation and
 * act only in its finish callback, until AddButtonsListener runs again in ShowView.
 */
using System;
using System.Linq;
using UnityEngine;

public class ShopMediator
{
    private ShopView _view;

    /// <summary>
    /// Horizontal spacing between role holders in local units; role i is placed at x = 3 * i, so
    /// the fourth role (i = 3) sits at x = 9.
    /// </summary>
    private float _roleOffsetSpace = 3;

    /// <summary>
    /// Invoked by StartGame and returnHome without a null check, so both callbacks must be assigned
    /// before those animations finish.
    /// </summary>
    public System.Action startGameCallBack;

    public System.Action openStartViewCallBack = null;

    /// <summary>
    /// The centred role; it stays null until OnSelectedRole runs, which ShowView forces when
    /// nothing is centred.
    /// </summary>
    private PlayerModelVo currentSelectRole = null;

    /// <summary>
    /// Starting value only; initRoles replaces it with role 8866's price.
    /// </summary>
    private int randomUnlockRolePrice = 200;

    public ShopMediator(ShopView view)
    {
        _view = view;
        init();
        initRoles();
        // Runs after initRoles while currentSelectRole is still null, so only the score label is
        // set here.
        UpdateStringText();
    }

    public void UpdateStringText()
    {
        _view.needScoreText.text = StringUtil.GetText("score");

        if (currentSelectRole != null)
        {
            _view.roleName.text = StringUtil.GetText(currentSelectRole.roleName);
        }
    }

    private void initRoles()
    {
        // GetRoleInfoById(8866) must return a role, because its price becomes the random unlock
        // price.
        PlayerModelVo giftRole = Main.instance.GetRoleInfoById(8866);
        randomUnlockRolePrice = giftRole.price;

        _view.rolesPlant.layer = LayerMask.NameToLayer("Default");
        // Sorts in place: role 8866 first, then unlocked roles before locked ones, then by
        // ascending price. For example, unlocked roles priced 300 and 100 and a locked role priced
        // 50 come out as 8866, 100, 300, 50. Other readers of roleModels see this order too.
        Main.instance.roleModels.Sort(
            (x, y) =>
            {
                if (x.id == y.id)
                {
                    return 0;
                }
                if (x.id == 8866 || y.id == 8866)
                {
                    return x.id == 8866 ? -1 : 1;
                }
                else
                {
                    if (x.isUnlock != y.isUnlock)
                    {
                        // Compares y with x, so true (unlocked) sorts ahead of false.
                        return y.isUnlock.CompareTo(x.isUnlock);
                    }
                    else
                    {
                        return x.price.CompareTo(y.price);
                    }
                    
                }
            });
        // Holders are named by role id, so later code finds them with FindChild(id.ToString()).
        for (int i = 0; i < Main.instance.roleModels.Count; i++)
        {
            PlayerModelVo roleInfo = Main.instance.roleModels[i];
            GameObject go = new GameObject();
            go.name = roleInfo.id.ToString();
            go.transform.parent = _view.rolesContainer.transform;
            go.transform.localPosition = new Vector3(_roleOffsetSpace * i, 0, 0);
            go.transform.rotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            // Spin starts disabled; OnSelectedRole and the unlock handlers turn it on for the
            // centred role.
            go.AddComponent<Spin>().enabled = false;

            string _mPath = "fbx/roles/";

            string path = _mPath + roleInfo.modelResoundName;
            GameObject prefabGo = Resources.Load(path) as GameObject;
            // A missing prefab logs an error and skips the model, leaving an empty holder that
            // still takes slot i.
            if (prefabGo == null)
            {
                Debug.LogError("++++++++++" + roleInfo.modelResoundName);
                continue;
            }
            GameObject role = GameObject.Instantiate(prefabGo) as GameObject;
            role.name = "unlockState";
            role.transform.parent = go.transform;
            role.transform.localPosition = Vector3.zero;
            role.transform.localScale = Vector3.one;
            role.transform.localEulerAngles = new Vector3(0, 180, 0);
           
            if (roleInfo.id == 8866)
            {
                role.layer = LayerMask.NameToLayer("gift");
            }

            // Locked roles other than 8866 get a second model named "lockState" from
            // fbx/lockRoles/, shown while the "unlockState" model is hidden; SetRoleLockState
            // swaps them later.
            if (!roleInfo.isUnlock && roleInfo.id != 8866)
            {
                _mPath = "fbx/lockRoles/";
                path = _mPath + roleInfo.modelResoundName;
                GameObject lockRole = Resources.Load(path) as GameObject;
                GameObject goRole = GameObject.Instantiate(lockRole) as GameObject;
                goRole.name = "lockState";
                goRole.transform.parent = go.transform;
                goRole.transform.localPosition = Vector3.zero;
                goRole.transform.localScale = Vector3.one;
                goRole.transform.localEulerAngles = new Vector3(0, 180, 0);
                goRole.SetActive(true);
                
                role.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Pairs child i of childCenter with roleModels[i], so it depends on the children following the
    /// sorted list order.
    /// </summary>
    private void UpdateRolesLockState()
    {
        Transform roles = _view.childCenter.transform;
        for (int i = 0; i < roles.childCount; i++)
        {
            PlayerModelVo roleModel = Main.instance.roleModels[i];
            Transform role = roles.GetChild(i);
            if (roleModel.isUnlock)
            {
                SetRoleLockState(role);
            }
            
        }
    }

    /// <summary>
    /// Finds the holder named by the role's id and switches it to its unlocked model.
    /// </summary>
    public void SetRoleLockStateById(int roleId)
    {
        PlayerModelVo roleModel = Main.instance.GetRoleInfoById(roleId);
        Transform role = _view.childCenter.transform.FindChild(roleModel.id.ToString());
        SetRoleLockState(role);
    }

    /// <summary>
    /// Returns early when the unlocked model is already active, as for roles built unlocked and for
    /// 8866, so only holders built locked reach the swap below.
    /// </summary>
    public void SetRoleLockState(Transform role)
    {

        Transform unLockRole = role.FindChild("unlockState");
        if (unLockRole != null && unLockRole.gameObject.activeSelf)
        {
            return;
        }
        unLockRole.gameObject.SetActive(true);
        Transform lockRole = role.FindChild("lockState");
        lockRole.gameObject.SetActive(false);
        
    }

    private void init()
    {
        UIEventListener.Get(_view.unlockButton).onClick = OnUnlockRole;
        // Centring a child in childCenter triggers OnSelectedRole.
        _view.childCenter.ChildOnCenterChangedCallBack = OnSelectedRole;
    }

    private void OnSelectedRole()
    {
        int roleId = 0;
        // Turns the centred holder's name back into a role id; if parsing fails, roleId is left at
        // 0 and that id is looked up.
        int.TryParse(_view.childCenter.centerChild.name, out roleId);
        currentSelectRole = Main.instance.GetRoleInfoById(roleId);
        _view.roleName.text = StringUtil.GetText(currentSelectRole.roleName);
        // Roles with a nonzero needScore show the score they need instead of a price.
        if (currentSelectRole.needScore != 0)
        {
            _view.priceContainer.SetActive(false);
            _view.needScoreContainer.SetActive(true);
            _view.needScore.text = currentSelectRole.needScore.ToString();
        }
        else
        {
            _view.priceContainer.SetActive(true);
            _view.needScoreContainer.SetActive(false);
            _view.price.text = currentSelectRole.price.ToString();
        }

        ResetPlayOrUnlockButton();
        playClickSound();

        // Over 0.3 s the centred holder grows to scale 2 and rises to y 0.5, spinning only if it
        // is unlocked or is 8866. Any other holder still enlarged (scale x above 1) stops spinning
        // and returns to scale 1, y 0 and no rotation.
        Transform roles = _view.childCenter.transform;
        for (int i = 0; i < roles.childCount; i++)
        {
            GameObject go = roles.GetChild(i).gameObject;
            if (go == _view.childCenter.centerChild)
            {
                if (currentSelectRole.isUnlock || currentSelectRole.id == 8866)
                {
                    go.GetComponent<Spin>().enabled = true;
                }
                else
                {
                    go.GetComponent<Spin>().enabled = false;
                }
                TweenScale.Begin(go, 0.3f, new Vector3(2f, 2f, 2f));
                TweenPosition.Begin(go, 0.3f, new Vector3(go.transform.localPosition.x, 0.5f, go.transform.localPosition.z));
            }
            else
            {
                if (go.transform.localScale.x > 1f)
                {
                    go.GetComponent<Spin>().enabled = false;
                    TweenScale.Begin(go, 0.3f, Vector3.one);
                    TweenPosition.Begin(go, 0.3f, new Vector3(go.transform.localPosition.x, 0f, go.transform.localPosition.z));
                    TweenRotation.Begin(go, 0.3f, Quaternion.identity);
                }
            }
            
        }
    }

    private void OnOpenPayPanel(GameObject go)
    {
        // Each of these handlers detaches its listener first, so a double tap cannot queue the
        // animation twice. AddButtonsListener reattaches them when the shop reopens.
        UIEventListener.Get(_view.openPayButton).onClick = null;
        playClickSound();
        _view.buttonUiAnimation.SkipUIFinish();
        _view.buttonUiAnimation.Play();
        _view.buttonUiAnimation.UIAnimationPlayOverCallBack = OpenPayPanel;
    }

    /// <summary>
    /// 购买框
    /// </summary>
    private void OpenPayPanel()
    {
        // Closes the shop before the gold shop is shown.
        Close();
        Main.instance.goldShopMediator.ShowView();
    }

    /// <summary>
    /// 回到主界面
    /// </summary>
    /// <param name="go"></param>
    private void OnReturnHome(GameObject go)
    {
        UIEventListener.Get(_view.returnHomeButton).onClick = null;
        playClickSound();
        _view.buttonUiAnimation.SkipUIFinish();
        _view.buttonUiAnimation.Play();
        _view.buttonUiAnimation.UIAnimationPlayOverCallBack = returnHome;

    }

    private void returnHome()
    {
        Close();
        openStartViewCallBack();
       
    }

    private void OnOpenRanking(GameObject go)
    {
        // Only the click sound is played.
        playClickSound();
     
    }

    private void playClickSound()
    {
        AudioManager.instance.Play("button", 4f);
    }

    private bool _isOpened = false;

    public bool IsOpened
    {
        get { return _isOpened; }
    }

    /// <summary>
    /// Reattaches every navigation handler, restoring those cleared by a tap or by
    /// RemoveButtonsListener.
    /// </summary>
    public void AddButtonsListener()
    {
        UIEventListener.Get(_view.randomUnlockRoleButton).onClick = OnRandomUnlockRole;
        UIEventListener.Get(_view.PlayButton).onClick = OnStartGame;
        UIEventListener.Get(_view.returnHomeButton).onClick = OnReturnHome;
        UIEventListener.Get(_view.openPayButton).onClick = OnOpenPayPanel;
        UIEventListener.Get(_view.noAdsButton).onClick = OnRemoveAds;
        
    }

    private void RemoveButtonsListener()
    {
        UIEventListener.Get(_view.randomUnlockRoleButton).onClick = null;
        UIEventListener.Get(_view.PlayButton).onClick = null;
        UIEventListener.Get(_view.returnHomeButton).onClick = null;
        UIEventListener.Get(_view.openPayButton).onClick = null;
        UIEventListener.Get(_view.noAdsButton).onClick = null;
    }

    public void ShowView()
    {

        AddButtonsListener();
        UpdateUnlockRoleNumber();
        // On the first show nothing is centred, so index 0 is centred and OnSelectedRole is called
        // directly rather than waiting for the centre callback.
        if (_view.childCenter.centerChild == null)
        {
            _view.childCenter.CenterIndex = 0;
            OnSelectedRole();
        }
        _isOpened = true;
        _view.rolesPlant.SetActive(true);
        _view.gameObject.SetActive(true);
        PlayButtonAnimation();
    }

    /// <summary>
    /// True only when at least one role is locked and the random price fits in totalGold; with a
    /// price of 200, 200 gold passes and 199 does not.
    /// </summary>
    public bool CanRandomUnlockRole()
    {
        if (Main.instance.lockedRoleIds.Count == 0)
        {
            return false;
        }
        if (randomUnlockRolePrice <= Main.instance.totalGold)
        {
            return true;
        }
        return false;    
    }

    public void OnRandomUnlockRole(GameObject go = null)
    {
        if (CanRandomUnlockRole())
        {

            // Drag is turned off and every animation callback cleared, so the animation ends
            // without running a navigation action; RemoveButtonsListener then blocks taps until
            // ShowView calls AddButtonsListener.
            _view.dragCollider.SetActive(false);

            _view.buttonUiAnimation.StopInFirstFrameCallBack = null;
            _view.buttonUiAnimation.UIFinishCallBack = null;
            _view.buttonUiAnimation.UIAnimationPlayOverCallBack = null;
            _view.buttonUiAnimation.SkipUIFinish();
            _view.buttonUiAnimation.Play();
            RemoveButtonsListener();

            // Deducts the random unlock price that CanRandomUnlockRole checked, whichever role is centred.
            Main.instance.totalGold = Main.instance.totalGold - randomUnlockRolePrice;

            // Unlocks a random locked role, then spins and enlarges its holder and swaps it to its
            // unlocked model.
            int roleId = GetRandomUnlockRoleId();
            Main.instance.UnlockRoleById(roleId);
            Transform roles = _view.childCenter.transform;
            Transform role = roles.FindChild(roleId.ToString());

            role.GetComponent<Spin>().enabled = true;
            TweenScale.Begin(role.gameObject, 0.3f, new Vector3(1.5f, 1.5f, 1.5f));

            AudioManager.instance.Play("unlockRoleNew", 4f);
            UpdateUnlockRoleNumber();
            SetRoleLockState(role);

            // Hides holder 8866 and moves the new role into its slot at x = 0 through
            // resetRoleToGiftPosition.
            Transform closeRole = roles.FindChild("8866");
            closeRole.gameObject.SetActive(false);

            resetRoleToGiftPosition(roleId);
            _view.RandomUnlockRoleEffect();
            Umeng.GA.Buy(string.Format("购买随机角色:{0}", Main.instance.GetRoleInfoById(roleId).roleName), 1, randomUnlockRolePrice);

            // Records the spend as a virtual-currency transaction, using the role name from the
            // model data rather than localized text.
            DeltaDNA.EventBuilder bd = new DeltaDNA.EventBuilder()
                .AddParam("transactionName", "RandomUnlockRole")
                .AddParam("transactionType", "virtualCurrencyPurchase")
                .AddParam("productsReceived", new DeltaDNA.ProductBuilder()
                .AddItem(Main.instance.GetRoleInfoById(roleId).roleName, "role", 1)
                .AddVirtualCurrency("gold", "gold", randomUnlockRolePrice));
            DeltaDNA.DDNA.Instance.RecordEvent("transaction", bd);
        }
        else
        {
            playClickSound();
        }
    }

    private int GetRandomUnlockRoleId()
    {
        // Range with int arguments excludes the upper bound, so rolePosition runs from 0 to Count
        // - 1; an empty list is ruled out by CanRandomUnlockRole before this is called.
        int rolePosition = UnityEngine.Random.Range(0, Main.instance.lockedRoleIds.Count);
        int roleId = Main.instance.lockedRoleIds[rolePosition];
        return roleId;

    }

    private void OnRemoveAds(GameObject go)
    {
        playClickSound();
        // Only starts the billing purchase for the no-ads product; this method does nothing with
        // its result.
        GameBillingManager.purchase("com.melvifen.whatsjumping.noads");
    }

    private void UpdateUnlockRoleNumber()
    {
        // Each count has 1 subtracted; for example, 10 roles with 4 unlocked show "3/9".
        int countOfRole = Main.instance.roleModels.Count - 1;
        int countOfUnlockRole = GetUnlockRoleCount() - 1;
        _view.unlockRoleNumberLabel.text = string.Format("{0}/{1}", countOfUnlockRole, countOfRole);
    }

    private int GetUnlockRoleCount()
    {
        int count = 0;
        for (int i = 0; i < Main.instance.roleModels.Count; i++)
        {
            PlayerModelVo role = Main.instance.roleModels[i];
            if (role.isUnlock)
            {
                count ++;
            }
        }
        return count;
    }

    /// <summary>
    /// Hides rolesPlant and lockSign along with the view; the button listeners stay attached unless
    /// a tap cleared them earlier.
    /// </summary>
    public void Close()
    {
        _isOpened = false;
        _view.rolesPlant.SetActive(false);
        _view.gameObject.SetActive(false);
        _view.lockSign.SetActive(false);
    }

    private void OnStartGame(GameObject go)
    {
        UIEventListener.Get(_view.PlayButton).onClick = null;
        playClickSound();
        // Stores the chosen role id with Main before the animation, so it is already set when
        // StartGame runs in the finish callback.
        Main.instance.SetPlayerRoleId(currentSelectRole.id);
        _view.buttonUiAnimation.SkipUIFinish();
        _view.buttonUiAnimation.UIAnimationPlayOverCallBack = StartGame;
        _view.buttonUiAnimation.Play();
    }

    private void StartGame()
    {
        Close();
        startGameCallBack();

    }

    /// <summary>
    /// Roles that need a score cannot be bought. Otherwise a price no higher than totalGold is
    /// deducted and the role is unlocked, so a price of 150 with 150 gold leaves 0.
    /// </summary>
    private void OnUnlockRole(GameObject go)
    {
        if (currentSelectRole.needScore > 0)
        {
            return;
        }
        if (currentSelectRole.price <= Main.instance.totalGold)
        {
            Main.instance.totalGold = Main.instance.totalGold - currentSelectRole.price;
            Main.instance.UnlockRoleById(currentSelectRole.id);
            _view.childCenter.centerChild.GetComponent<Spin>().enabled = true;
            ResetPlayOrUnlockButton();
            AudioManager.instance.Play("unlockRoleNew", 4f);
            UpdateUnlockRoleNumber();
            SetRoleLockState(_view.childCenter.centerChild.transform);
            Umeng.GA.Buy(string.Format("购买角色:{0}", currentSelectRole.roleName), 1, currentSelectRole.price);

            DeltaDNA.EventBuilder bd = new DeltaDNA.EventBuilder()
               .AddParam("transactionName", "UnlockRole")
               .AddParam("transactionType", "virtualCurrencyPurchase")
               .AddParam("productsReceived", new DeltaDNA.ProductBuilder()
               .AddItem(currentSelectRole.roleName, "role", 1)
               .AddVirtualCurrency("gold", "gold", currentSelectRole.price));
            DeltaDNA.DDNA.Instance.RecordEvent("transaction", bd);
        }
        else
        {
            playClickSound();
        }
    }

    private void ResetPlayOrUnlockButton()
    {
        // Greys the price when it is above totalGold.
        if (currentSelectRole.price > Main.instance.totalGold)
        {
            _view.price.color = new Color(0.7647059f, 0.7647059f, 0.7647059f);
        }
        else
        {
            _view.price.color = Color.white;
        }


        // Role 8866 shows only the random-unlock button; unlocked roles show Play with a white
        // price; locked roles show the unlock button and the lock sign.
        if (currentSelectRole.id == 8866)
        {
            _view.randomUnlockRoleButton.SetActive(true);

            _view.PlayButton.SetActive(false);
            _view.unlockButton.SetActive(false);
            _view.lockSign.SetActive(false);

            return;
        }
        _view.randomUnlockRoleButton.SetActive(false);

        if (currentSelectRole.isUnlock)
        {
            _view.PlayButton.SetActive(true);
            _view.unlockButton.SetActive(false);
            _view.lockSign.SetActive(false);
            _view.price.color = Color.white;
        }
        else
        {
            _view.PlayButton.SetActive(false);
            _view.unlockButton.SetActive(true);
            _view.lockSign.SetActive(true);
        }

    }

    private void PlayButtonAnimation()
    {
        _view.buttonUiAnimation.Play();

    }

    /// <summary>
    /// 购买后的效果
    /// </summary>
    /// <param name="targetRoleId">目标RoleId</param>
    private void resetRoleToGiftPosition(int targetRoleId)
    {
        // Moves the just-unlocked role to x = 0 and tweens it up to y 0.5, then closes the gap it
        // left by moving every holder to the right of its old x one spacing left. For example,
        // with an old x of 9, a holder at 12 goes to 9 and one at 15 goes to 12.
        Transform targetRole = _view.childCenter.transform.FindChild(targetRoleId.ToString());
        float newTargetPosition = targetRole.localPosition.x;
        targetRole.localPosition = Vector3.zero;
        TweenPosition.Begin(targetRole.gameObject, 0.3f, new Vector3(0, 0.5f, 0));
        for (int i = 0; i < _view.childCenter.transform.childCount; i++)
        {
            Transform role = _view.childCenter.transform.GetChild(i);
            if (role.localPosition.x > newTargetPosition)
            {
                role.localPosition = new Vector3(role.localPosition.x - _roleOffsetSpace, 0, 0);
            }
            
        }
    }

    /// <summary>
    /// 所有角色向右移动一格
    /// </summary>
    public void MoveAllRolesToNextPosition()
    {
        // Tweens every holder except 8866 to x + 3 over 0.3 s, and any enlarged holder also stops
        // spinning and returns to scale 1 with no rotation.
        for (int i = 0; i < _view.childCenter.transform.childCount; i++)
        {
            Transform role = _view.childCenter.transform.GetChild(i);
            if (role.name == "8866")
            {
                continue;
            }
            Vector3 newPosition = new Vector3(role.localPosition.x + _roleOffsetSpace, 0, 0);
            TweenPosition.Begin(role.gameObject, 0.3f, newPosition);
            if (role.transform.localScale.x > 1f)
            {
                role.GetComponent<Spin>().enabled = false;

                TweenScale.Begin(role.gameObject, 0.3f, Vector3.one);
                TweenRotation.Begin(role.gameObject, 0.3f, Quaternion.identity);
            }
        }
    }
}

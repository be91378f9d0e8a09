/*
 * Shows one reward's progress: its icon, a progress label and bar, a description with the current
 * target, and the currency amounts that the next claim pays. Awake pre-creates one single-layout
 * item and a fixed set of multi-layout items under the rewards container, and UpdateProgress
 * toggles and fills them. Init binds a RewardProgress and subscribes to its value-changed and
 * claimed events, while Deinit unsubscribes. Deinit must therefore run before a different reward
 * is bound, or the old events keep updating this view. Value changes refresh only the label and
 * bar; Init and claims also rebuild the description and reward items.
 */
namespace PELNEZA
{
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using System.Collections.Generic;
    using PELNEZA.Translation;

    public class RewardDisplay : MonoBehaviour
    {
        /// <summary>
        /// The number of slots for the multi-item layout, one per currency a level can pay (gold,
        /// cash and XP). A lone reward uses the separate single item instead.
        /// </summary>
        private const int DisplayItemsCount = 3;
        [SerializeField] Image _rewardIcon;
        [SerializeField] LocalizedText _descriptionLabel;
        [SerializeField] LocalizedText _progressLabel;
        [SerializeField] Image _progressBar;

        [SerializeField]
        [Header("Rewards")]
        private RectTransform _rewardsContainer;
        [SerializeField] private RectTransform _rewardItemPrefab;
        [SerializeField] private RectTransform _singleRewardItemPrefab;

        private PopupManager _popupManager;
        private RectTransform _singleRewardDisplayItem;
        private System.Collections.Generic.List<RectTransform> _rewardDisplayItems = new System.Collections.Generic.List<RectTransform>();



        protected void Awake()
        {
            _singleRewardDisplayItem = InstantiateRewardItem(_singleRewardItemPrefab);

            for (int i = 0; i < DisplayItemsCount; i++)
            {
                _rewardDisplayItems.Add(InstantiateRewardItem(_rewardItemPrefab));
            }
        }

        /// <summary>
        /// Clears the item references, then unsubscribes from the bound reward through Deinit.
        /// </summary>
        protected virtual void OnDestroy()
        {
            _popupManager = null;
            _singleRewardDisplayItem = null;
            _rewardDisplayItems.Clear();
            _rewardDisplayItems = null;
            Deinit();
        }

        public RewardProgress RewardProgress { get; private set; }

        public void Init(PopupManager popupManager, RewardProgress rewardProgress)
        {
            _popupManager = popupManager;

            RewardProgress = rewardProgress;
            // The GameObject is renamed after the reward.
            name = rewardProgress.RewardName;

            _rewardIcon.sprite = PELNEZA.SingletonMonobehaviour<RewardSpriteAssetCollection>.Instance.GetRewardSpriteOrDefault(rewardProgress.RewardName);
            RewardProgress.RewardValueChangedEvent += OnRewardValueChangedEvent;

            RewardProgress.RewardClaimedEvent += OnRewardClaimedEvent;
            // This is a full refresh, because the description and reward items depend on the bound
            // reward.
            UpdateProgress(false);
        }

        public void Deinit()
        {
            if (RewardProgress != null)
            {
                RewardProgress.RewardValueChangedEvent -= OnRewardValueChangedEvent;
                RewardProgress.RewardClaimedEvent -= OnRewardClaimedEvent;
            }

            _popupManager = null;
            RewardProgress = null;
        }

        public void OpenRewardPopup()
        {
            _popupManager.RequestPopup(new RewardPopupRequest(RewardProgress, false));
        }

        private RectTransform InstantiateRewardItem(RectTransform prefab)
        {
            RectTransform rewardItem = Instantiate(prefab);
            rewardItem.SetParent(_rewardsContainer, false);
            return rewardItem;
        }

        private void OnRewardValueChangedEvent(RewardProgress reward, long oldvalue, long newvalue)
        {
            UpdateProgress(true);
        }

        private void OnRewardClaimedEvent(RewardProgress reward)
        {
            UpdateProgress(false);
        }

        private void UpdateProgress(bool progressChange)
        {
            // The shown value is capped at the target: current 1500 with target 1000 displays
            // 1000/1000. A target of 1,000,000 or more shows only the capped value, without the
            // /target part.
            long value = Math.Min(RewardProgress.CurrentValue, RewardProgress.CurrentTarget);

            if (RewardProgress.CurrentTarget >= 1000000)
            {
                _progressLabel.LocalizedString = Localization.Integer(value);
            }
            else
            {
                _progressLabel.LocalizedString = Localization.Format(Localization.Literal("{0}/{1}"),
                    Localization.Integer(value), Localization.Integer(RewardProgress.CurrentTarget));
            }

            _progressBar.fillAmount = Mathf.Clamp01(RewardProgress.Percentage);



            if (progressChange)
            {
                return;
            }

            _descriptionLabel.LocalizedString = Localization.Format(
                Localization.Key(RewardProgress.Props.StringReference),
                Localization.Integer(RewardProgress.CurrentTarget));

            Currencies rewards;

            // At MaxLevel or above, rewards is an empty Currencies, so no amount is positive and
            // both layouts are hidden.
            if (RewardProgress.RewardLevel < RewardProgress.Props.MaxLevel) {
                rewards = RewardProgress.Props.RewardCurrencies[RewardProgress.RewardLevel];
            } else {
                rewards = new Currencies();

            }

            var rewardDisplayItemDatas = new List<RewardDisplayItemData>();

            // Amounts are collected in the order gold, cash, XP, skipping any that are not
            // positive, and that order decides which slot each one fills. Example: gold 0, cash 50
            // and XP 10 give two entries, so slots 0 and 1 show cash and XP, while slot 2 and the
            // single item are hidden.
            SetRewardValue(CurrencyType.Gold, rewards, rewardDisplayItemDatas);
            SetRewardValue(CurrencyType.Cash, rewards, rewardDisplayItemDatas);
            SetRewardValue(CurrencyType.XP, rewards, rewardDisplayItemDatas);

            var dataCount = rewardDisplayItemDatas.Count;
            // Exactly one amount uses the single layout; any other count uses a slot per amount.
            var isSingle = dataCount == 1;

            for (int i = 0; i < DisplayItemsCount; i++)
            {
                // A slot is active only in the multi layout and only for an index that has data.
                // With no data, every slot and the single item are off.
                _rewardDisplayItems[i].gameObject.SetActive(!isSingle && i < dataCount);
            }

            _singleRewardDisplayItem.gameObject.SetActive(isSingle);

            if (isSingle)
            {
                SetRewardDisplayItem(rewardDisplayItemDatas[0].CurrencyType, rewardDisplayItemDatas[0].Value);
            }
            else
            {
                for (int i = 0; i < dataCount; i++)
                {
                    SetRewardDisplayItem(rewardDisplayItemDatas[i].CurrencyType, rewardDisplayItemDatas[i].Value, i);
                }
            }
        }

        /// <summary>
        /// Appends an entry only for a positive amount; zero or negative amounts are left out.
        /// </summary>
        private void SetRewardValue(CurrencyType currencyType, Currencies currencies, List<RewardDisplayItemData> dataArray)
        {
            long amount = currencies.GetValue(currencyType);

            if (amount > 0)
            {
                dataArray.Add(new RewardDisplayItemData(currencyType, amount));
            }
        }

        private void SetRewardDisplayItem(CurrencyType currencyType, long value)
        {
            SetRewardDisplayItem(currencyType, value, -1);
        }

        /// <summary>
        /// Index -1, or any index outside the slot list, falls back to the single item. The first
        /// Image and LocalizedText found under the item receive the currency sprite and the amount.
        /// </summary>
        private void SetRewardDisplayItem(CurrencyType currencyType, long value, int index)
        {
            RectTransform rewardItem = _singleRewardDisplayItem;
            if (index >= 0 && index < _rewardDisplayItems.Count)
            {
                rewardItem = _rewardDisplayItems[index];
            }

            rewardItem.GetComponentInChildren<Image>().sprite = PELNEZA.SingletonMonobehaviour<CurrencyAssetCollection>.Instance.GetAsset(currencyType);
            rewardItem.GetComponentInChildren<LocalizedText>().LocalizedString = Localization.Integer(value);
        }

        /// <summary>
        /// Pairs a currency type with its amount, from collection in SetRewardValue to display in
        /// SetRewardDisplayItem.
        /// </summary>
        private struct RewardDisplayItemData
        {
            public CurrencyType CurrencyType;
            public long Value;

            public RewardDisplayItemData(CurrencyType currencyType, long value)
            {
                CurrencyType = currencyType;
                Value = value;
            }
        }
    }
}

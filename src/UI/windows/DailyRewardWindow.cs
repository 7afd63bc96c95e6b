/*
 * A window that shows one DailyRewardItem per day. Each item's label is filled on awake from the
 * globals everyDay table by array index. On show, the caller passes the earned day (1-based) and a
 * day count. The earned day's item is marked selected, and the count goes into a label.
 */
using System.Globalization;
using UnityEngine;

namespace UI.windows {
    public class DailyRewardItem : MonoBehaviour {
        public GameObject SelectionImage;
        public UILabel RewardLabel;

        private bool _selected;
        private int _reward;

        public bool IsSelected {
            get { return _selected; }
            set {
                _selected = value;
                OnSelectedChanged();
            }
        }

        public int Reward {
            get { return _reward; }
            set {
                _reward = value;
                OnRewardChanged();
            }
        }

        void Awake() {
            // Applies the initial _selected value, which is false unless set earlier, so the
            // selection image starts hidden.
            OnSelectedChanged();
        }

        void OnSelectedChanged() {
            NGUITools.SetActive(SelectionImage, _selected);
        }

        void OnRewardChanged() {
            RewardLabel.text = _reward.ToString(CultureInfo.InvariantCulture);
        }

    }


    public class DailyRewardWindow : BaseWindow {
        public UILabel DaysInGameLabel;

        public DailyRewardItem[] DaysViews = new DailyRewardItem[] {};

        DailyRewardItem GetDayViewByDay(int day) {
            // Days are 1-based: day 1 maps to DaysViews[0]. A day of 0, or one past the array
            // length, throws.
            return DaysViews[day - 1];
        }

        static int GetRewardByIndex(int index) {
            // View i takes everyDay[i], so everyDay needs at least DaysViews.Length entries.
            return GameData.Data.globals.everyDay[index];
        }

        protected override void _onAwake() {
            for (var i = 0; i < DaysViews.Length; ++i) {
                var dayView = DaysViews[i];
                dayView.Reward = GetRewardByIndex(i);
            }
        }

        protected override void _onAferShow(params object[] args) {
            base._onAferShow(args);

            // Both arguments must be boxed ints, or the casts throw.
            var earnedDay = (int) args[0];
            var earnedDayCount = (int) args[1];

            var dayView = GetDayViewByDay(earnedDay);
            // Earlier selections are never cleared here.
            dayView.IsSelected = true;

            DaysInGameLabel.text = earnedDayCount.ToString(CultureInfo.InvariantCulture);
        }

        protected override bool _onProcessBack() {
            // Back is reported as handled without closing; leaving goes through OnNextClick.
            return true;
        }

        public void OnNextClick() {
            windowManager.pushWindow(WindowManager.Window.Intermission);
        }
    }
}

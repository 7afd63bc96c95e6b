/*
 * Base for building behaviour. attachBuildingLogic finds the logic class by the data type's name,
 * binds it to its view and runs init, which stores the view, data and upgraded data before calling
 * _onInit. update and onBeforeKill pass straight to the subclass hooks.
 */
using System;
using UnityEngine;

namespace Game
{
    abstract class Building
    {
        //class data
        private GameData.BuildingData _data;
        /// <summary>
        /// Casts the stored data, so asking for the wrong data type throws InvalidCastException.
        /// </summary>
        public T getData<T>() where T : GameData.BuildingData {
            return (T)_data;
        }
        private GameData.Upgrades.UpgradedData _upgradedData;
        public GameData.Upgrades.UpgradedData getUpgradedData() {
            return _upgradedData;
        }

        public static Building attachBuildingLogic(BaseBuilding view, GameData.BuildingData data, GameData.Upgrades.UpgradedData changedData) {
            // Data of type Building_EnergyGenerator maps to Game.Building_EnergyGenerator, so each
            // data class needs a logic class of the same name in Game.
            string scriptName = "Game." + data.GetType().Name;
            try {
                Type classType = Type.GetType(scriptName);
                var building = Activator.CreateInstance(classType) as Building;

                // The view holds its logic before _onInit runs.
                view.setLogic(building);
                building.init(view, data, changedData);

                return building;
            } catch (Exception e) {
                // Any failure is logged, then rethrown wrapped with the class name it looked for.
                Debug.LogException(e);
                throw new System.Exception("Cannot create building class '" + scriptName + "'", e);
            }
        }
        
        //api
        protected BaseBuilding _view { get; private set; }
        void init(BaseBuilding view, GameData.BuildingData data, GameData.Upgrades.UpgradedData changedData) {
            _view = view;
            _data = data;
            _upgradedData = changedData;
            _onInit();
        }
        protected abstract void _onInit();

        public void update(float dt) {
            _onUpdate(dt);
        }

        protected abstract void _onUpdate(float dt);
        
        public void onBeforeKill() {
            _onBeforeKill();
        }
        
        protected abstract void _onBeforeKill();
    }
}

using UnityEngine;
using System.Collections.Generic;

using AI.Tasks;


namespace AI
{
    abstract class AIController
    {
        private IAIObject _owner;
        private ITask _root;

        public virtual bool canMoveToBase { get { return false; } }

        public void bind(IAIObject e) {
            _owner = e;
            _owner.setMoveDir(180f, true);
            _owner.setSpeed(1f, true);
            _root = init();
            _root.start(_owner);
        }

        protected abstract ITask init();
        public  void control(float dt) {
            var x = _owner.getX();
            if (x <= GameWorld.S.enemyStopX + 0.1f) {
                onBaseReached();
            }
            if (_root != null) _root.process(dt, _owner);
        }

        public static AIController create(string aiController) {
            if (aiController == null || aiController.Length <= 0) return null;
#if UNITY_EDITOR || DEVELOPMENT_BUILD
            var typeName = "AI." + aiController;
            try {
                var type = System.Type.GetType(typeName);
                return System.Activator.CreateInstance(type) as AIController;
            }
            catch (System.Exception ex) {
                Debug.Log("Cannot create AI class '" + typeName + "': " + ex.Message);
                return null;
            }
#else
        // IL2CPP allows only static constructors
        if (aiController == "CloseAim")             return new CloseAim();
        if (aiController == "CloseNoAim")            return new CloseNoAim();
        if (aiController == "BaseTurretAI")         return new BaseTurretAI();
        if (aiController == "FarArta")              return new FarArta();
        if (aiController == "LinearAimMove")        return new LinearAimMove();
        if (aiController == "LinearMove")           return new LinearMove();
        if (aiController == "MedAirCombat")         return new MedAirCombat();
        if (aiController == "MedFastManeuver")      return new MedFastManeuver();
        if (aiController == "MedLongManeuver")      return new MedLongManeuver();
        if (aiController == "MedMoveAndFire")       return new MedMoveAndFire();
        if (aiController == "MedRetreatFire")       return new MedRetreatFire();
        if (aiController == "MedStopAim")           return new MedStopAim();
        if (aiController == "MoveAndStop")          return new MoveAndStop();
        if (aiController == "Dozer")                return new Dozer();
        return null;
#endif
        }

        protected virtual void onBaseReached() {
            if (!canMoveToBase) {
                _owner.setSpeed(0f, true);
                _owner.enableMove(false);
            }
        }
    }


    class TaskGroup : ITask
    {
        private List<ITask> _tasks = new List<ITask>();
        private int _currentTask = -1;
        private IAIObject _owner;
        private ICondition _condition;

        public TaskGroup() {
        }

        public TaskGroup(ICondition condition) {
            _condition = condition;
        }

        public TaskGroup add(ITask task) { _tasks.Add(task); return this; }
        public TaskGroup remove(ITask task) { _tasks.Remove(task); return this; }
        
        public virtual void start(IAIObject owner) {
            _currentTask = -1;
            _owner = owner;
        }

        public virtual void stop(IAIObject owner) {
            if (_currentTask >= 0) {
                var task = _tasks[_currentTask];
                task.stop(owner);
            }
        }

        public virtual bool process(float dt, IAIObject owner) {
            if (_tasks.Count == 0) return true;
            var task = (ITask)null;
            if (_currentTask < 0) {
                if (_condition != null && !_condition.check(dt, owner)) return true;
                _currentTask = 0;
                task = _tasks[_currentTask];
                task.start(_owner);
            } else task = _tasks[_currentTask];

            if (task.process(dt, _owner)) {
                task.stop(_owner);
                _currentTask++;
                if (_currentTask >= _tasks.Count && _condition != null && !_condition.check(dt, owner)) {
                    _currentTask = -1;
                    return true;
                } else {
                    _currentTask %= _tasks.Count;
                    task = _tasks[_currentTask];
                    task.start(_owner);
                }
            }
            return false;
        }
    }
}

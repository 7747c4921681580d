/*
 * Places a new custom object by running the strategy model's actions as a chain, where finishing
 * each action activates the next, starting from the first. When the last action finishes, the tool
 * pops itself, creates the definition and instance, and hands the instance to the connector.
 * Drawing and extents are suppressed until the model reports itself valid. Cancelling pops the
 * tool without creating anything.
 */
using System;
using System.Linq;
using Eltador.Cad.CustomObjects;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Tools
{
    public class PlaceCustomObjectTool : ToolBase
    {
        private readonly ISketchupCustomObjectToolConnector _customObjectToolConnector;
        private readonly ICustomObjectStrategyFactory _customObjectStrategyFactory;
        private readonly ISketchupFactory _sketchupFactory;
        private ICustomObjectStrategy _customObjectStrategy;

        public PlaceCustomObjectTool(ISketchup sketchup,
            ILogger logger,
            ISketchupCustomObjectToolConnector customObjectToolConnector,
            ICustomObjectStrategyFactory customObjectStrategyFactory,
            ISketchupFactory sketchupFactory) : base(sketchup,
            logger)
        {
            _customObjectToolConnector = customObjectToolConnector;
            _customObjectStrategyFactory = customObjectStrategyFactory;
            _sketchupFactory = sketchupFactory;
        }

        public void Initialize(CustomObject data)
        {
            // The factory must return a strategy, and its model must yield at least one action,
            // because actions[0] and Last() need a non-empty array.
            _customObjectStrategy = _customObjectStrategyFactory.CreateStrategy(data);

            var actions = _customObjectStrategy.Model.GetActions(Sketchup, _sketchupFactory).ToArray();
            // With three actions this wires 0→1 and 1→2; the last action is wired to OnFinished
            // below.
            for (var i = 1; i < actions.Length; i++)
            {
                var lastAction = actions[i - 1];
                var currentAction = actions[i];
                lastAction.Finished += (sender, args) => SetActiveAction(currentAction);
            }

            actions.Last().Finished += OnFinished;
            InitializeAvailableActions(actions);
            SetActiveAction(actions[0]);
        }

        protected override BoundingBox GetExtentsCore()
        {
            // An empty box until the model is valid, such as before a positioned model has its
            // Center.
            return _customObjectStrategy.Model.IsValid ? _customObjectStrategy.GetToolExtents() : BoundingBox.Empty;
        }

        protected override void DrawCore(IView view)
        {
            if (_customObjectStrategy.Model.IsValid)
                _customObjectStrategy.DrawTool(view);
        }

        protected override void CancelDuringActiveAction()
        {
            Sketchup.ActiveModel.PopTool();
        }

        private void OnFinished(object sender, EventArgs args)
        {
            var model = Sketchup.ActiveModel;
            // The tool is popped before the definition and instance are created, and only then is
            // the instance handed to the connector.
            model.PopTool();
            var instance = _customObjectStrategy.CreateDefinitionAndInstance(model);
            _customObjectToolConnector.EnterTool(instance);
        }
    }
}

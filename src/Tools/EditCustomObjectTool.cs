/*
 * Edits an existing custom-object instance. Initialize picks a strategy for the object's data,
 * seeds the strategy's tool model from the instance's transformation, and offers the model's
 * generic actions followed by the strategy's extra edit tools. Model changes are sent to the
 * connector as preview data. When any action finishes, the connector saves the strategy's data and
 * current transformation. Cancelling restores the selected instance, and clicking an instance
 * whose definition the serializer can read switches the tool to that instance.
 */
using System;
using System.Linq;
using Eltador.Cad.CustomObjects;
using Eltador.Sketchup.Plugin.Tools.ToolActions;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Tools
{
    public class EditCustomObjectTool : ToolBase
    {
        private readonly ISketchupCustomObjectToolConnector _customObjectToolConnector;
        private readonly ICustomObjectStrategyFactory _customObjectStrategyFactory;
        private readonly CustomObjectSerializer _customObjectSerializer;
        private readonly ISketchupFactory _sketchupFactory;
        /// <summary>
        /// Null when Initialize received no data or the factory returned no strategy; extents and
        /// drawing are then skipped through the null-conditional calls.
        /// </summary>
        private ICustomObjectStrategy _customObjectStrategy;

        public EditCustomObjectTool(
            ISketchup sketchup,
            ILogger logger,
            ISketchupCustomObjectToolConnector customObjectToolConnector,
            ICustomObjectStrategyFactory customObjectStrategyFactory,
            CustomObjectSerializer customObjectSerializer,
            ISketchupFactory sketchupFactory) : base(sketchup,
            logger)
        {
            _customObjectToolConnector = customObjectToolConnector;
            _customObjectStrategyFactory = customObjectStrategyFactory;
            _customObjectSerializer = customObjectSerializer;
            _sketchupFactory = sketchupFactory;
        }

        public void Initialize(IComponentInstance instance, CustomObject data)
        {
            // Null data skips the factory entirely and leads to the empty-actions branch below.
            if (data == null)
                _customObjectStrategy = null;
            else
                _customObjectStrategy = _customObjectStrategyFactory.CreateStrategy(data);
            if (_customObjectStrategy == null)
            {
                // With no strategy the tool is left with an empty action list, so it offers
                // nothing to do.
                InitializeAvailableActions(Array.Empty<ToolAction>());
                return;
            }

            // Seeds the model's state (for a positioned model, its Center) from the instance
            // before any action reads it.
            _customObjectStrategy.Model.InitializeFromTransformation(instance.Model, instance.Transformation);
            // Model actions come first and the strategy's extra tools follow, all in a single
            // array that is both offered to the base class and wired below.
            var actions = _customObjectStrategy.Model.GetActions(Sketchup, _sketchupFactory).Concat(_customObjectStrategy.CreateAdditionalEditTools(Sketchup, _sketchupFactory)).ToArray();
            InitializeAvailableActions(actions);
            // Each action gets its own handler, so finishing any one of them persists the current
            // state.
            foreach (var action in actions)
                action.Finished += (sender, args) =>
                {
                    // Reads the _customObjectStrategy field when the event fires, so a handler
                    // saves whichever strategy is current at that moment.
                    _customObjectToolConnector.SaveData(_customObjectStrategy.Data, _customObjectStrategy.Model.GetCurrentTransformation());
                };
        }

        protected override void DeactivateCore(IView view)
        {
            _customObjectToolConnector.UpdateAfterToolDeactivation(this);
        }

        protected override BoundingBox GetExtentsCore()
        {
            return _customObjectStrategy?.GetToolExtents();
        }

        protected override void DrawCore(IView view)
        {
            _customObjectStrategy?.DrawTool(view);
        }

        protected override void CancelDuringActiveAction()
        {
            // The connector restores the selected instance before the active action is cleared.
            RestoreSnapshot();
            SetActiveAction(null);
        }

        protected override void RestoreSnapshot()
        {
            _customObjectToolConnector.RestoreSelectedInstance();
        }

        protected override void SendModelChanges()
        {
            _customObjectToolConnector.SetPreviewData(_customObjectStrategy.Data, _customObjectStrategy.Model.GetCurrentTransformation());
        }

        protected override void OnLeftButtonDownFallback(int flags, int x, int y, IView view)
        {
            // Clicking empty space does nothing.
            var instance = view.PickInstance(x, y);
            if (instance == null)
                return;

            // Instances whose definition does not deserialize into a custom object are ignored.
            var customObject = _customObjectSerializer.Read(instance.Definition);
            if (customObject == null)
                return;

            view.Invalidate();
            // The picked instance becomes the model's selection before the tool is re-initialized
            // on it.
            instance.Model.Selection.Set(instance);
            Initialize(instance, customObject);
        }
    }
}

using Eltador.Sketchup.Plugin.Tools.ToolActions;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Tools
{
    /// <summary>
    /// A SketchUp tool made of actions. The mouse goes to the active action; a press on a handle
    /// while none is active activates that handle's action. An action stops being active when it
    /// finishes, unless a Finished handler activates another one.
    /// </summary>
    public abstract class ToolBase : ITool
    {
        /// <summary>
        /// How close in pixels a press must be to a handle to grab it.
        /// </summary>
        private const double GrabDistance = 10;

        private readonly ILogger _logger;
        private ToolAction[] _availableActions = Array.Empty<ToolAction>();
        private ToolAction? _activeAction;

        protected ToolBase(ISketchup sketchup, ILogger logger)
        {
            Sketchup = sketchup;
            _logger = logger;
        }

        protected ISketchup Sketchup { get; }

        public void Activate(IView view)
        {
            view.Invalidate();
        }

        public void Deactivate(IView view)
        {
            DeactivateCore(view);
            view.Invalidate();
        }

        public void OnMouseMove(int flags, int x, int y, IView view)
        {
            if (_activeAction is not { } action)
                return;

            action.OnMouseMove(x, y, view);
            AfterActionInput(action, view);
        }

        public void OnLButtonDown(int flags, int x, int y, IView view)
        {
            if (_activeAction == null)
            {
                var grabbed = FindActionAt(x, y, view);
                if (grabbed == null)
                {
                    OnLeftButtonDownFallback(flags, x, y, view);
                    return;
                }

                SetActiveAction(grabbed);
            }

            var action = _activeAction!;
            action.OnLButtonDown(x, y, view);
            AfterActionInput(action, view);
        }

        public void OnLButtonUp(int flags, int x, int y, IView view)
        {
            if (_activeAction is not { } action)
                return;

            action.OnLButtonUp(x, y, view);
            AfterActionInput(action, view);
        }

        public void OnCancel(int reason, IView view)
        {
            if (_activeAction is { } action)
            {
                action.Reset();
                CancelDuringActiveAction();
            }

            view.Invalidate();
        }

        public void Draw(IView view)
        {
            DrawCore(view);
            foreach (var action in _availableActions)
                action.Draw(view, action == _activeAction);
        }

        public Tuple<dvec3, dvec3>? GetExtents()
        {
            var extents = GetExtentsCore();
            foreach (var action in _availableActions)
            {
                if (action.HandlePosition is { } handle)
                    extents += handle;
            }

            return extents?.ToTuple();
        }

        protected void InitializeAvailableActions(IEnumerable<ToolAction> actions)
        {
            _availableActions = actions.ToArray();
            _activeAction = null;
            foreach (var action in _availableActions)
                action.Finished += OnActionFinished;
        }

        protected void SetActiveAction(ToolAction? action)
        {
            if (_activeAction != null && _activeAction != action)
                _activeAction.Reset();

            _activeAction = action;
            _logger.LogDebug("Active tool action: {Action}", action?.GetType().Name ?? "none");
        }

        protected abstract BoundingBox GetExtentsCore();

        protected abstract void DrawCore(IView view);

        /// <summary>
        /// Called when the user cancels while an action is active.
        /// </summary>
        protected abstract void CancelDuringActiveAction();

        protected virtual void DeactivateCore(IView view)
        {
        }

        protected virtual void RestoreSnapshot()
        {
        }

        /// <summary>
        /// Called after each mouse input that an action handled and that left it active.
        /// </summary>
        protected virtual void SendModelChanges()
        {
        }

        /// <summary>
        /// Called for a left press that hits no handle while no action is active.
        /// </summary>
        protected virtual void OnLeftButtonDownFallback(int flags, int x, int y, IView view)
        {
        }

        private void AfterActionInput(ToolAction action, IView view)
        {
            if (_activeAction == action)
                SendModelChanges();

            view.Invalidate();
        }

        private void OnActionFinished(object? sender, EventArgs args)
        {
            // A handler that ran before this one may already have activated the next action.
            if (sender == _activeAction)
                SetActiveAction(null);
        }

        private ToolAction? FindActionAt(int x, int y, IView view)
        {
            ToolAction? nearest = null;
            double nearestDistance = GrabDistance;
            foreach (var action in _availableActions)
            {
                if (action.HandlePosition is not { } handle)
                    continue;

                var screen = view.Screen(handle);
                double distance = Math.Sqrt((screen.x - x) * (screen.x - x) + (screen.y - y) * (screen.y - y));
                if (screen.z > 0 && distance <= nearestDistance)
                {
                    nearest = action;
                    nearestDistance = distance;
                }
            }

            return nearest;
        }
    }
}

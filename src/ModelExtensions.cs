using System;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin
{
    public static class ModelExtensions
    {
        /// <summary>
        /// Every transparent operation uses this same name.
        /// </summary>
        private static readonly string DefaultTransparentOperationName = string.Empty;

        /// <summary>
        /// Starts a new non-transparent model/undo operation with the provided name, then calls the specified method in the context of
        /// the new operation and commits the operation if the given method didn't throw an exception.
        /// </summary>
        public static void RunOperation(this IModel model, string name, Action modelOperationMethod)
        {
            RunOperation<object?>(model, name, () =>
            {
                modelOperationMethod();
                return null;
            });
        }

        /// <summary>
        /// Starts a new non-transparent model/undo operation with the provided name, then calls the specified method in the context of
        /// the new operation that returns a value, then commits the operation if the given method didn't throw an exception. The
        /// value returned by the specified method will be returned by this method.
        /// </summary>
        public static T RunOperation<T>(this IModel model, string name, Func<T> modelOperationMethod)
        {
            return RunOperation(model, name, modelOperationMethod, false);
        }

        /// <summary>
        /// Starts a new transparent model/undo operation with an internally defined name, then calls the specified method in the context
        /// of the new operation and commits the operation if the given method didn't throw an exception.
        /// </summary>
        public static void RunTransparentOperation(this IModel model, Action modelOperationMethod)
        {
            RunTransparentOperation<object?>(model, () =>
            {
                modelOperationMethod();
                return null;
            });
        }

        /// <summary>
        /// Starts a new transparent, hidden model/undo operation with an internally defined name, then calls the specified method in the
        /// context of the new operation that returns a value, then commits the operation if the given method didn't throw an exception.
        /// The value returned by the specified method will be returned by this method.
        /// </summary>
        public static T RunTransparentOperation<T>(this IModel model, Func<T> modelOperationMethod)
        {
            return RunOperation(model, DefaultTransparentOperationName, modelOperationMethod, true);
        }

        /// <summary>
        /// The operation is always either committed or aborted. An exception from the callback
        /// aborts it and is rethrown. A failed commit is followed by an abort and then an
        /// InvalidOperationException.
        /// </summary>
        private static T RunOperation<T>(IModel model, string name, Func<T> modelOperationMethod, bool isTransparent)
        {
            if (!model.StartOperation(name, isTransparent))
                // This should not happen, but if it does we can't proceed.
                throw new InvalidOperationException("StartOperation failed");

            T returnValue;
            try
            {
                returnValue = modelOperationMethod();
            }
            catch
            {
                model.AbortOperation();

                throw;
            }

            if (!model.CommitOperation())
            {
                // This also should not happen...
                model.AbortOperation();

                throw new InvalidOperationException("CommitOperation failed");
            }

            return returnValue;
        }
    }
}

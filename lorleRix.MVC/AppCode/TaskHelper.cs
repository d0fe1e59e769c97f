namespace lorleRix.MVC.App_Code
{
    using System;
    using System.Threading;

    /// <summary>
    /// Runs work on a background thread, so the request that starts it returns at once.
    /// </summary>
    public class TaskHelper
    {
        /// <summary>
        /// Starts the action on its own background thread; an exception it throws ends only that
        /// thread, not the application.
        /// </summary>
        public void StartThread(Action aktion)
        {
            Thread thread = new Thread(() =>
            {
                try
                {
                    aktion();
                }
                catch (Exception)
                {
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
    }
}

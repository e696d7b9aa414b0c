using System;
using System.ComponentModel.Composition;
using System.Windows;
using Caliburn.Micro;
using Common.Version;
using Map2x.Views;

namespace Map2x.ViewModels
{
    [Export(typeof(SplashScreenViewModel)), PartCreationPolicy(CreationPolicy.Shared)]
    public class SplashScreenViewModel : Screen
    {
        protected override void OnViewLoaded(object view)
        {
            // The base handler runs first, before the view's controls are filled.
            base.OnViewLoaded(view);
            SetStartingMessage(view as SplashScreenView);
            SetCopyrightMessage(view as SplashScreenView);
        }

        private void SetStartingMessage(SplashScreenView splashScreenView)
        {
            string startMessage = Common.Properties.Resources.StartMap2X;
            startMessage = string.Format(startMessage, AssemblyVersion.GetEntryAssemblyVersion3());
            splashScreenView.StartMap2X.Text = startMessage;
        }

        private void SetCopyrightMessage(SplashScreenView splashScreenView)
        {
            string copyrightMessage = Common.Properties.Resources.Copyright;
            // The year comes from the local clock at the moment the view loads.
            copyrightMessage = string.Format(copyrightMessage, DateTime.Now.Year);
            splashScreenView.Copyright.Text = copyrightMessage;
        }
    }
}

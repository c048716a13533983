using SymeMex.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SymeMex.Models
{
    /// <summary>
    /// A locator for wpf version of MVVM requirements. Stores a singleton of each viewmodel /// 
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// One instance per view model type, created lazily on first request and kept for the life
        /// of the locator, so every screen asking for the same property shares its state.
        /// </summary>
        private readonly Dictionary<Type, Object> viewModels = new Dictionary<Type, Object>();

        /// <summary>
        /// Generic view model creator. Checks if the type exists in the collection of current view models, if so return the view model
        /// Otherwise create and return
        /// </summary>
        /// <typeparam name="T">Type to be instantiated</typeparam>
        /// <returns>Instantiated viewModel</returns>
        private T CreateViewModel<T>() where T : new()
        {
            Type type = typeof(T);
            object o;
            // A miss creates and stores the instance; later calls return the stored one. Not
            // synchronised, so concurrent first calls from different threads could each create an
            // instance.
            if (!viewModels.TryGetValue(type, out o))
            {
                o = new T();
                viewModels[type] = o;
            }
            // The cast cannot fail because each entry is keyed by the exact type it was created
            // as.
            return (T)o;
        }

        /// <summary>
        /// Each property goes through the cache, so reading it twice returns the same object rather
        /// than a fresh view model.
        /// </summary>
        public LoginViewModel Login { get { return CreateViewModel<LoginViewModel>(); } }
        public SettingsViewModel Settings { get { return CreateViewModel<SettingsViewModel>(); } }
        public SelectSurveyViewModel SelectSurveys { get { return CreateViewModel<SelectSurveyViewModel>(); } }
        public SyncViewModel Sync { get { return CreateViewModel<SyncViewModel>(); } }
        public SetURLViewModel SetURL { get { return CreateViewModel<SetURLViewModel>(); } }
        public SupportViewModel Support { get { return CreateViewModel<SupportViewModel>(); } }
        public ParticipantsViewModel Participants { get { return CreateViewModel<ParticipantsViewModel>(); } }
        public AboutViewModel About { get { return CreateViewModel<AboutViewModel>(); } }
        public StatsViewModel Stats { get { return CreateViewModel<StatsViewModel>(); } }
        public SurveyViewModel Survey { get { return CreateViewModel<SurveyViewModel>(); } }
        public ManagePartialsViewModel Partials { get { return CreateViewModel<ManagePartialsViewModel>(); } }
        public MicrophoneViewModel Microphone { get { return CreateViewModel<MicrophoneViewModel>(); } }
        public BiometricsViewModel Biometrics { get { return CreateViewModel<BiometricsViewModel>(); } }
        public QuotasViewModel Quotas { get { return CreateViewModel<QuotasViewModel>(); } }
    }
}

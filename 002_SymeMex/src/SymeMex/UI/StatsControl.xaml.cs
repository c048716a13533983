using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SymeMex.UI
{
    public partial class StatsUI : Base
    {
        protected void OnSaveButtonClicked(object sender, System.EventArgs e)
        {
            StatsExport.SaveStats();
        }

        public StatsUI(MainWindow mainwindow) : base(mainwindow)
        {
            InitializeComponent();
            // Read again on each visit, so new responses show up.
            Locator.Stats.Load();
            // A rejected date is reset in the model without a change notice, so the pickers read
            // both dates again once the change is done.
            Locator.Stats.UpdateDateLimits = (s, e) => Dispatcher.BeginInvoke(new System.Action(() =>
            {
                datePickerFrom.GetBindingExpression(DatePicker.SelectedDateProperty)?.UpdateTarget();
                datePickerTo.GetBindingExpression(DatePicker.SelectedDateProperty)?.UpdateTarget();
            }));
            // The bar takes the shared main brush from application resources, so the cast fails if
            // that resource is not a SolidColorBrush.
            barStatsControls.Background = (SolidColorBrush) Application.Current.Resources["snapMainBrush"];
        }

        public override bool Back_Click()
        {
            SaveStatsOnExit();
            return base.Back_Click();
        }

        protected void SaveStatsOnExit()
        {
            // Settings are written only when the delete-days value changed, avoiding a save on
            // every exit.
            if (Locator.Stats.DeleteDaysChanged)
                Settings.Instance.Save();
        }
    }
}

/*
 * Carries the firmware bytes to send, together with the update's state and its percentage. Writes
 * to the state and the percentage raise change events, so a bound view follows the update as it
 * runs.
 */
using System.ComponentModel;

namespace Norremex.Gpro.Struct
{
    /// <summary>
    /// The firmware image to send and how far its update has come.
    /// </summary>
    public class UpdateInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This is a plain field with no change event, and it is null until a file is read into it.
        /// </summary>
        public byte[] Binary;

        private UpdateState state = UpdateState.Init;
        public UpdateState State
        {
            get
            {
                return state;
            }
            set
            {
                // Every write notifies, even when the state is unchanged, and the event is raised
                // on whichever thread makes the write.
                state = value;
                // Notify.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("State"));
                }
            }
        }

        /// <summary>
        /// 0 to 100.
        /// </summary>
        private int progress = 0;
        public int Progress
        {
            get
            {
                return progress;
            }
            set
            {
                // The value is not clamped to its range; the window's update loop computes it as a
                // whole-number percentage of the bytes sent.
                progress = value;
                // Notify.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Progress"));
                }
            }
        }
    }
}

/*
 * Backs up and recovers the parameter and setting data held in the shared Global.Informations. A
 * round trip through Global.BackupDatas and Global.RecoverDatas must bring changed values back
 * after a Clear. Each kind of refused file must return its own FileRecoveryState and leave every
 * value as it was.
 */
using Norremex.Gpro.Struct;
using Xunit;

namespace Norremex.Gpro.Tests
{
    public class BackupTests
    {
        /// <summary>
        /// Both tests work on the one static Global.Informations, so each starts by clearing it.
        /// </summary>
        static Informations Informations { get { return Global.Informations; } }

        [Fact]
        public void BackupThenRecoverRestoresChangedValues()
        {
            Informations.Clear();
            Informations.SetParameterValue(Param.ParaAle_P, 101);
            // Parameters are backed up before the setting is changed, so the settings file is the
            // only one taken after logOutputPeriod is 20.
            byte[] parameters = Global.BackupDatas(DataType.ParameterData);
            Informations.SetSettingValue(SettingName.logOutputPeriod, 20);
            byte[] settings = Global.BackupDatas(DataType.SettingData);

            // Clear puts both values back to their defaults (80 for ParaAle_P), so the asserts
            // below pass only if recovery wrote 101 and 20 again.
            Informations.Clear();
            Assert.Equal(FileRecoveryState.RecoverySuccess, Global.RecoverDatas(DataType.ParameterData, parameters));
            Assert.Equal(FileRecoveryState.RecoverySuccess, Global.RecoverDatas(DataType.SettingData, settings));

            Assert.Equal(101, Informations.GetParameterValue(Param.ParaAle_P));
            Assert.Equal(20, Informations.GetSettingValue(SettingName.logOutputPeriod));
            // Leaves the shared state at defaults for whichever test runs next.
            Informations.Clear();
        }

        [Fact]
        public void EachRefusalReturnsItsStateAndChangesNothing()
        {
            Informations.Clear();
            Informations.SetParameterValue(Param.ParaAle_P, 101);
            byte[] good = Global.BackupDatas(DataType.ParameterData);
            Informations.Clear();

            byte[] damaged = (byte[])good.Clone();
            // Flipping the low bit of one byte of the encoded file is enough for RecoverDatas to
            // answer FileFormatFailed.
            damaged[10] ^= 1;
            Assert.Equal(FileRecoveryState.FileFormatFailed, Global.RecoverDatas(DataType.ParameterData, damaged));
            Assert.Equal(FileRecoveryState.DataTypeFailed, Global.RecoverDatas(DataType.SettingData, good));

            // Raising the major number of SwVersion above the one the file was made with gives
            // UnSupportedVersion; the version is put back before the next check.
            int[] version = Informations.SwVersion;
            Informations.SwVersion = new int[] { version[0] + 1, version[1], version[2] };
            Assert.Equal(FileRecoveryState.UnSupportedVersion, Global.RecoverDatas(DataType.ParameterData, good));
            Informations.SwVersion = version;

            Assert.Equal(FileRecoveryState.UnSupportedDevice, Global.RecoverDatas(DataType.ParameterData, Reencoded(good, 0, 74)));

            // After all four refusals ParaAle_P still holds the default 80 and not the 101 in the
            // file, so none of them wrote a value.
            Assert.Equal(80, Informations.GetParameterValue(Param.ParaAle_P));
        }

        /// <summary>A valid file whose decoded byte at index is replaced.</summary>
        static byte[] Reencoded(byte[] file, int index, byte value)
        {
            // Decode and Encode are private statics of Global, reached through reflection, so a
            // decoded byte can be changed and the file still passes the format check.
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            byte[] data = (byte[])typeof(Global).GetMethod("Decode", flags).Invoke(null, new object[] { file });
            data[index] = value;
            return (byte[])typeof(Global).GetMethod("Encode", flags).Invoke(null, new object[] { data });
        }
    }
}

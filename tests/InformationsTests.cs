/*
 * Tests a fresh Informations in each case, not the shared Global one. The cases cover bulk setters
 * rebuilding RadioMapping from channel settings, refusal of arrays of the wrong length without any
 * change, BeginnerParameters and Clear, and the two-way conversion between stored and UI values of
 * a Property.
 */
using Norremex.Gpro.Struct;
using Xunit;

namespace Norremex.Gpro.Tests
{
    public class InformationsTests
    {
        [Fact]
        public void SetAllSettingValueRewritesRadioMapping()
        {
            Informations info = new Informations();
            // The returned array is indexed by SettingName, so it can be edited and handed back
            // whole to SetAllSettingValue.
            float[] values = info.GetAllSettingValue();
            values[(int)SettingName.Ch_Number_Ale] = 2;
            values[(int)SettingName.Ch_Number_Ele] = 1;

            // Besides storing the values, the call rebuilds RadioMapping, so Ale on channel 2 ends
            // up at RadioMapping[2].
            Assert.True(info.SetAllSettingValue(values));

            Assert.Equal(Radio.Ale, info.RadioMapping[2]);
            Assert.Equal(Radio.Ele, info.RadioMapping[1]);
            Assert.Equal(2, info.GetSettingValue(SettingName.Ch_Number_Ale));
        }

        [Fact]
        public void WrongLengthChangesNothing()
        {
            Informations info = new Informations();
            // One element too many; the 5 written into it must not reach Ch_Number_Ale, whose
            // default of 1 keeps Ale at RadioMapping[1].
            float[] settings = new float[info.SettingLength + 1];
            settings[(int)SettingName.Ch_Number_Ale] = 5;

            Assert.False(info.SetAllSettingValue(settings));
            Assert.False(info.SetAllParameterValue(new float[info.ParameterLength - 1]));
            Assert.False(info.SetAllRadioValue(new ushort[info.RadioLength - 1]));

            Assert.Equal(Radio.Ale, info.RadioMapping[1]);
            Assert.Equal(1, info.GetSettingValue(SettingName.Ch_Number_Ale));
            Assert.Equal(80, info.GetParameterValue(Param.ParaAle_P));
        }

        [Fact]
        public void BeginnerSetsParametersOnlyAndClearRestoresDefaults()
        {
            Informations info = new Informations();
            info.SetSettingValue(SettingName.ALE_mixConfig, 3);

            // BeginnerParameters lowers ParaAle_P from 80 to 60 but leaves the mix setting at 3.
            info.BeginnerParameters();
            Assert.Equal(60, info.GetParameterValue(Param.ParaAle_P));
            Assert.Equal(3, info.GetSettingValue(SettingName.ALE_mixConfig));

            info.SetAllRadioValue(new ushort[info.RadioLength]);
            info.Clear();
            Assert.Equal(80, info.GetParameterValue(Param.ParaAle_P));
            Assert.Equal(1, info.GetSettingValue(SettingName.ALE_mixConfig));
            Assert.Equal(0, info.GetRadioValue(Radio.Ale));
        }

        [Fact]
        public void UIValueAppliesScaleAndOffsetBothWays()
        {
            // UIValue is (Value - offset) / scale: (12 - 2) / 2 = 5, and UI 7 stores 7 * 2 + 2 =
            // 16; the stored range maps to UI 0 to 14.
            Property p = new Informations().GetSettingProperty(SettingName.logOutputPeriod); // scale 2, offset 2
            p.Value = 12;
            Assert.Equal(5, p.UIValue);
            p.UIValue = 7;
            Assert.Equal(16, p.Value);
            Assert.Equal(0, p.UIMinValue);
            Assert.Equal(14, p.UIMaxValue);

            // With a negative scale the bounds swap: stored -1 gives (-1 - 1) / -2 = 1 and stored
            // 1 gives 0, so the UI range is 0 to 1 and a default of 1 reads 0.
            Property negative = new Informations().GetSettingProperty(SettingName.ALE_mixHE); // -1..1, scale -2, offset 1
            Assert.Equal(0, negative.UIValue);
            Assert.Equal(0, negative.UIMinValue);
            Assert.Equal(1, negative.UIMaxValue);
        }
    }
}

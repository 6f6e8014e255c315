using System.ComponentModel;

namespace DrataNo
{
	/// <summary>The logfile path can be edited only while the shown object's LogFilePathReadonly is off.</summary>
	public class LogFilePathConverter : StringConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
		{
			DornenoLogObject dlo = context == null ? null : context.Instance as DornenoLogObject;
			return (dlo == null || !dlo.LogFilePathReadonly) && base.CanConvertFrom(context, sourceType);
		}
	}
}

using System.ComponentModel;

namespace DrataNo
{
	/// <summary>The profiling path can be edited only while the shown object's ProfilingPathReadonly is off.</summary>
	public class ProfilingPathConverter : StringConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
		{
			DornenoLogObject dlo = context == null ? null : context.Instance as DornenoLogObject;
			return (dlo == null || !dlo.ProfilingPathReadonly) && base.CanConvertFrom(context, sourceType);
		}
	}
}

/*
 * Wraps a native set of channels and turns native channel pointers into typed wrappers with
 * ownership false. UVW_CHANNEL lookups yield CUVWChannel and POINT_NORMAL_CHANNEL lookups yield
 * CPointNormalChannel. Any other Channel3DType makes the lookup methods return null without
 * calling native code. The specified-normal channel has its own getter.
 */
using System;

namespace DalnoRo.Framework.Mootools
{
	public class CDependentChannels : IDisposable
	{
		#region CCDependentChannels

		private bool m_ownsNativeObject = false;
		private unsafe mootools.CDependentChannels* m_native;

		private unsafe void CleanUp()
		{
			if (m_ownsNativeObject)
			{
				mootools.CDependentChannels.Destroy(m_native);
				Module1.AFR_Memory_free((void*)m_native);
				m_ownsNativeObject = false;
			}
		}
		/// <summary>
		/// The numeric value of p_type goes to native code unchanged, unlike the lookups below,
		/// which map it to _Channel3DType members.
		/// </summary>
		public unsafe int GetChannelsNumber(Channel3DType p_type, bool p_onlyValid)
		{
			return mootools.CDependentChannels.GetChannelsNumber(m_native, (uint)p_type, p_onlyValid);
		}
		/// <summary>
		/// Example: p_type = UVW_CHANNEL with p_index = 0 asks native code for index 0 of kind
		/// kPointUVMapChannel, and a null answer falls through to return null. The static result
		/// type is CChannel, so cast it to CUVWChannel or CPointNormalChannel according to p_type.
		/// </summary>
		public unsafe CChannel GetChannelByIndex(int p_index, Channel3DType p_type)
		{
			mootools.CUVWChannel* uvwchannel;
			if (p_type != Channel3DType.UVW_CHANNEL)
			{
				if (p_type != Channel3DType.POINT_NORMAL_CHANNEL)
				{
				}
				else
				{
					mootools.CPointNormalChannel* channel = (mootools.CPointNormalChannel*)mootools.CDependentChannels.GetChannelByIndex(m_native, p_index, (uint)mootools._Channel3DType.kPointNormalChannel, true);
					if (channel != null)
					{
						return new CPointNormalChannel(channel, false);
					}
				}
			}
			else
			{
				uvwchannel = ((mootools.CUVWChannel*)mootools.CDependentChannels.GetChannelByIndex(m_native, p_index, (uint)mootools._Channel3DType.kPointUVMapChannel, true));
				if (uvwchannel != null)
				{
					return new CUVWChannel(uvwchannel, false);
				}
			}

			return null;
		}
		/// <summary>
		/// Same type mapping as GetChannelByIndex, but the lookup is by channel id.
		/// </summary>
		public unsafe CChannel GetChannelByID(uint p_id, Channel3DType p_type)
		{
			mootools.CUVWChannel* uvwchannel;
			if (p_type != Channel3DType.UVW_CHANNEL)
			{
				if (p_type != Channel3DType.POINT_NORMAL_CHANNEL)
				{
				}
				else
				{
					mootools.CPointNormalChannel* channel = (mootools.CPointNormalChannel*)mootools.CDependentChannels.GetChannelByID(m_native, p_id, mootools._Channel3DType.kPointNormalChannel);
					if (channel != null)
					{
						return new CPointNormalChannel(channel, false);
					}
				}
			}
			else
			{
				uvwchannel = ((mootools.CUVWChannel*)mootools.CDependentChannels.GetChannelByID(m_native, p_id, mootools._Channel3DType.kPointUVMapChannel));
				if (uvwchannel != null)
				{
					return new CUVWChannel(uvwchannel, false);
				}
			}

			return null;
		}
		/// <summary>
		/// Returns null when the native getter gives no channel; the returned wrapper doesn't own
		/// the channel.
		/// </summary>
		public unsafe CSpecNormalChannel GetSpecNormalChannel()
		{
			mootools.CSpecNormalChannel* nativeChannel;
			nativeChannel = mootools.CDependentChannels.GetSpecNormalChannel(m_native);
			if (nativeChannel != null)
			{
				return new CSpecNormalChannel(nativeChannel, false);
			}
			return null;
		}

		internal unsafe CDependentChannels(mootools.CDependentChannels* p_channels, bool p_ownsNativeObject)
		{
			m_ownsNativeObject = p_ownsNativeObject;
			m_native = p_channels;
		}
		internal unsafe mootools.CDependentChannels* getNative()
		{
			return m_native;
		} 

		#endregion

		#region IDisposable 成员

		protected virtual void Dispose(bool disposing)
		{
			if (disposing == true)
			{
				//清理托管资源

				CleanUp();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

	}
}

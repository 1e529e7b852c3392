/*
 * Plain holder for a support agreement's state, end date and remaining time, with a copy
 * constructor.
 */
using System;

namespace SylaRen.Common.SoftwareLicensing
{
	public sealed class SMADetails
	{
		public SMADetails()
		{
			State = SMAState.InvalidSMA;
			EndDate = DateTime.MinValue;
			// These defaults mark no valid agreement: InvalidSMA, the earliest date and negative
			// time.
			TimeUntilExpiration = TimeSpan.FromDays(-1);
		}

		public SMADetails( SMADetails detailsToCopy )
		{
			this.State = detailsToCopy.State;
			this.EndDate = detailsToCopy.EndDate;
			this.TimeUntilExpiration = detailsToCopy.TimeUntilExpiration;
		}

		public SMAState State
		{
			get;
			set;
		}

		public DateTime EndDate
		{
			get;
			set;
		}

		public TimeSpan TimeUntilExpiration
		{
			get;
			set;
		}
	}
}

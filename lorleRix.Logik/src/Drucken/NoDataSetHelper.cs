/*
 * Lets DruckenBase print a ReportDocument built elsewhere. The caller's document is returned
 * unchanged, and CreateDataSet supplies no data because it returns null.
 */
using CrystalDecisions.CrystalReports.Engine;
using System;
using System.Data;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.DataSources.Rechnung;

namespace lorleRix.Logik.Drucken
{
	public class NoDataSetHelper : DruckenBase
	{
		ReportDocument document;

		public NoDataSetHelper(String benutzername, ReportDocument document)
			: base(benutzername)
		{
			this.document = document;
		}
		protected override ReportDocument GetEmptyReportDocument()
		{
			return document;
		}

		protected override DataSet CreateDataSet(DruckParameter parameter)
		{
			return null;
		}


	}
}

/*
 * Shifts every non-null Pruefungsdauer by 10: Up adds and Down subtracts, so Up then Down gives
 * back the start value, as in 60 → 70 → 60. NULL rows stay untouched.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class OPFEP_LaengerePruefungsdauer : DbMigration
    {
        public override void Up()
        {
            Sql(@"UPDATE dbo.Fuehrerscheinklasse SET Pruefungsdauer = Pruefungsdauer + 10 WHERE Pruefungsdauer is not NULL");
        }
        
        public override void Down()
        {
            Sql(@"UPDATE dbo.Fuehrerscheinklasse SET Pruefungsdauer = Pruefungsdauer - 10 WHERE Pruefungsdauer is not NULL");
        }
    }
}

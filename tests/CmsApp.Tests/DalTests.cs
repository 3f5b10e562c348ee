// The DAL members that the pages rest on, run with SQL copied from src (Jet constructs among them)
// against a database made from the shipped web/App_Data/schema.sql.
extern alias cms;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using DAL = cms::OleDbHelper.DAL;
using OleDbParameter = cms::System.Data.OleDb.OleDbParameter;
using Xunit;

public class DalTests
{
    /// <summary>
    /// xUnit builds a new DalTests for each test. The static lock and flag make the database
    /// directory get set up only once per process.
    /// </summary>
    static readonly object Gate = new object();
    static bool made;

    readonly DAL dal;

    public DalTests()
    {
        lock (Gate)
        {
            if (!made)
            {
                // A new temp directory for each process, so runs do not share database files.
                string dir = Path.Combine(Path.GetTempPath(), "cms-dal-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                // Goes five directory levels up from the test output folder to the repository
                // root, where web/App_Data/schema.sql is found.
                string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
                File.Copy(Path.Combine(root, "web/App_Data/schema.sql"), Path.Combine(dir, "schema.sql"));
                // Sets the AppDomain's DataDirectory to the directory before any DAL is built.
                // Connection strings can refer to it as |DataDirectory|.
                AppDomain.CurrentDomain.SetData("DataDirectory", dir);
                made = true;
            }
        }
        // Each test instance gets its own DAL, created only after the directory has been set up.
        dal = new DAL();
    }

    [Fact]
    public void StringArrayGivesTheSeededSettingsRowAndNullsWithoutARow()
    {
        // Install.aspx.cs: 16 columns, [15] != null means "there is a record".
        string[] str = dal.ReadDataReaderStringArray("select top 1 id,SiteTitle,SiteDescription,SiteKeyword,CopyrightInfo,Tel,ICPBackup,Fax,Mobile,Email,Contact,AdminDir,TMShowType,Author,CompanyName, Version from QH_SiteInfo ", 16);
        Assert.Equal(16, str.Length);
        Assert.Equal("1", str[0]);
        Assert.NotNull(str[15]);
        // AjaxGuestBook.aspx.cs reads the Yes/No settings as "True"/"False".
        string[] set = dal.ReadDataReaderStringArray("select top 1 MsgOpen,RemindOpen,rfTime from QH_MsgSet", 3);
        Assert.Contains(set[0], new[] { "True", "False" });
        // When no row matches, the array is still returned, with null in each slot; it is not null
        // and no exception is thrown.
        string[] none = dal.ReadDataReaderStringArray("select top 1 [Text],KeyEff from QH_WeixinAuto where AutoType='2'", 2);
        Assert.Null(none[0]);
    }

    [Fact]
    public void GuestbookInsertThenNewestDateByParameter()
    {
        // A random third octet marks this run's messages, so the queries below select them by ip.
        string ip = "10.9." + new Random().Next(255) + ".1";
        int n = dal.ExecuteNonQuery("insert into QH_Message(Name,Tel1,mobile,Email,Contact,title,Info,ip,AddDate) values(@Name ,@Tel1 ,@mobile ,@Email ,@Contact ,@title,@Info,@ip,'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "' )",
            new OleDbParameter("@Name", "张三"), new OleDbParameter("@Tel1", ""), new OleDbParameter("@mobile", ""), new OleDbParameter("@Email", ""),
            new OleDbParameter("@Contact", ""), new OleDbParameter("@title", "t"), new OleDbParameter("@Info", "i"), new OleDbParameter("@ip", ip));
        Assert.Equal(1, n);
        DateTime last = Convert.ToDateTime(dal.ExecuteScalar("select top 1 AddDate from QH_Message where ip=@ip order by AddDate desc", new OleDbParameter[] { new OleDbParameter("@ip", ip) }));
        Assert.True((DateTime.Now - last).TotalMinutes < 2);
        Assert.Null(dal.ExecuteScalar("select top 1 AddDate from QH_Message where ip=@ip order by AddDate desc", new OleDbParameter("@ip", "none")));
        // MessageManage.aspx.cs: switch/IsNull labels over a new message that nobody has read.
        DataTable dt = dal.GetDataSet("select * ,switch(readok=True,'是',readok=False,'否') as readok,switch(IsNull(Access)=True,'不限',Access='0','不限',Access='1','普通会员',Access='2','高级会员',Access='3','管理员') as Access from QH_Message where ip='" + ip + "' order by id desc").Tables[0];
        Assert.Equal("否", dt.Rows[0]["readok"]);
        Assert.Equal("不限", dt.Rows[0]["Access"]);
        // ExecuteReader here returns the single count value as an int.
        Assert.Equal(1, dal.ExecuteReader("select count(*) as co from QH_Message where ip='" + ip + "'"));
    }

    [Fact]
    public void TypedValuesComeBackAsJetGivesThem()
    {
        // CB/ModifyNews.aspx.cs casts Yes/No columns with (bool) and dates with (DateTime); order pages cast (int) and (decimal).
        dal.ExecuteNonQuery("insert into ShopCart_basket(prdt_id,UserName,basket_count,basket_date,basket_check,prdt_name,prdt_price) values(7,'dal-test',2,'" + DateTime.Now.ToString() + "',0,'p',12.5)");
        // The parameter is "DAL-TEST" but the row holds "dal-test", so this match depends on the
        // comparison ignoring case.
        DataRow row = dal.GetDataSet("select * from ShopCart_basket where UserName=@UserName", new OleDbParameter("@UserName", "DAL-TEST")).Tables[0].Rows[0];
        // A currency column comes back as decimal and a number column as int. Their product is
        // 12.5 × 2 = 25.
        Assert.Equal(25m, (decimal)row["prdt_price"] * (int)row["basket_count"]);
        Assert.IsType<DateTime>(row["basket_date"]);
        DataRow set = dal.GetDataSet("select * from QH_MsgSet where id=1").Tables[0].Rows[0];
        Assert.IsType<bool>(set["MsgOpen"]);
    }

    [Fact]
    public void JetStatementsOfThePagesRun()
    {
        // GarsanorWeiXin.cs: update of a derived TOP table.
        int before = Convert.ToInt32(dal.ExecuteScalar("select top 1 subscribeTotle from QH_WeixinSet"));
        dal.ExecuteNonQuery("update (select top 1 * from QH_WeixinSet ) a   set a.subscribeToday=a.subscribeToday+1,a.subscribeTotle=a.subscribeTotle+1,a.subscribeHistory=a.subscribeHistory+1");
        // Updating through the derived top-1 table adds one to the total read from the same first
        // row.
        Assert.Equal(before + 1, Convert.ToInt32(dal.ExecuteScalar("select top 1 subscribeTotle from QH_WeixinSet")));
        // AjaxStatistics1.aspx.cs: #date# literals.
        string strNow = DateTime.Now.ToString("yyyy-MM-dd");
        dal.ExecuteNonQuery("delete from QH_StatDay where Day <=#" + DateTime.Now.AddDays(-400).ToString("yyyy-MM-dd") + "# ");
        // The #...# date literals must parse. No statistics rows for today are expected in this
        // fresh database.
        Assert.Equal(0, Convert.ToInt32(dal.ExecuteScalar("select count(*) from QH_Statistics where ATime>#" + strNow + " 00:00:00#")));
        // WeixinMenuAjax.aspx.cs: delete * from.
        dal.ExecuteNonQuery("delete * from QH_WeixinTemp");
        // WeixinNewKeyTW.aspx.cs: TOP and ORDER BY inside UNION ALL branches, a constant column read as int.
        DataTable dt2 = dal.GetDataSet("select top 50 id,title,2,ModyDate,ImageUrl ,BriefIntro from QH_News where WeixinShow=true  order by ModyDate desc " +
          "union all " +
          "select top 50 id,title,3,ModyDate,ThumbUrl,Memo1 from QH_Product where WeixinShow=true  order by ModyDate desc " +
          "union all " +
          "select top 50 id,title,5,ModyDate,ImageUrl ,BriefIntro from QH_Img where WeixinShow=true  order by ModyDate desc").Tables[0];
        // Only checks that the UNION ALL with TOP and ORDER BY in each branch runs and returns a
        // table.
        Assert.NotNull(dt2);
    }

    [Fact]
    public void RepeatedPlaceholderIsOneParameter()
    {
        // ContentManageNav.aspx.cs: one value for @id used twice; the column tree ordered with CLNG.
        List<string[]> top = dal.ReadDataReaderListStr("select id,ParentID from QH_Column where ParentID='0' order by CLNG(Order1) asc", 2);
        Assert.NotEmpty(top);
        // A single @id parameter fills both placeholders, so the rows are the column itself plus
        // its children.
        DataTable dt = dal.GetDataSet("select id,ColumnName,ParentID,depth,order1,[Module],outLink,ListContent,IsShow from QH_Column where id=@id or ParentID=@id ",
            new OleDbParameter("@id", top[0][0])).Tables[0];
        Assert.Equal(top[0][0], dt.Rows[0]["id"].ToString());
    }

    [Fact]
    public void BatchInsertBindsByPosition()
    {
        // orders.aspx.cs: placeholders @id,@basket_count,@title,@Price filled from the differently named source columns.
        string sub = "B" + DateTime.Now.Ticks;
        // Only @id, @basket_count, @title and @Price are parameters. The batch tag is put into the
        // SQL text, so the rows can be found by sub_number afterwards.
        string strAddSql1 = "insert into ShopCart_basket(prdt_id,UserName,basket_count,basket_date,basket_check,prdt_name,prdt_price,sub_number) values(@id,'" + sub + "',@basket_count,'" + DateTime.Now.ToString() + "',1,@title,@Price,'" + sub + "')";
        var rows = new List<string[]> { new[] { "3", "2", "pen", "1.5" }, new[] { "4", "1", "ink", "2" } };
        string[] fields = { "prdt_id", "basket_count", "prdt_name", "prdt_price" };
        string[] types = { "int", "int", "text", "cur" };
        // The first query matches no rows because of 1<>1, so it supplies only the table's
        // columns. The four empty arrays pass no extra fields. The field and type lists are passed
        // twice, once for the source rows and once for the placeholders, which bind by position.
        Assert.True(dal.BatchInsert("select top 1 * from ShopCart_basket where 1<>1", strAddSql1, new string[0], new string[0], new string[0], fields, types, rows, fields, types));
        // GetDataTablePage(1, 5, …) gives the first page of 5 rows. The checks expect one row for
        // this batch, holding the second source row ("ink", 2).
        DataTable dt = dal.GetDataTablePage(1, 5, "select prdt_name,prdt_price from ShopCart_basket where sub_number='" + sub + "' order by basket_id").Tables[0];
        Assert.Equal(1, dt.Rows.Count);
        Assert.Equal("ink", dt.Rows[0]["prdt_name"]);
        Assert.Equal(2m, dt.Rows[0]["prdt_price"]);
    }
}

-- Schema and seed of the site database, run by the OleDb stand-in when the database file is missing.
-- Declared types: LONG = Long Integer, DOUBLE, CURRENCY, YESNO = Yes/No, DATETIME, TEXT = Text, MEMO = Memo.

-- Settings (single rows)

CREATE TABLE QH_SiteInfo (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    SiteTitle TEXT COLLATE NOCASE,
    SiteName TEXT COLLATE NOCASE,
    SiteDescription TEXT COLLATE NOCASE,
    SiteKeyword TEXT COLLATE NOCASE,
    SitePath TEXT COLLATE NOCASE,
    SiteLogo TEXT COLLATE NOCASE,
    LiuyanQQNo TEXT COLLATE NOCASE,
    ZaixianQQNo TEXT COLLATE NOCASE,
    CopyrightInfo TEXT COLLATE NOCASE,
    Tel TEXT COLLATE NOCASE,
    Address TEXT COLLATE NOCASE,
    ICPBackup TEXT COLLATE NOCASE,
    Fax TEXT COLLATE NOCASE,
    Mobile TEXT COLLATE NOCASE,
    Email TEXT COLLATE NOCASE,
    Contact TEXT COLLATE NOCASE,
    Bak1 TEXT COLLATE NOCASE,
    Bak2 TEXT COLLATE NOCASE,
    BakImg1 TEXT COLLATE NOCASE,
    BakImg2 TEXT COLLATE NOCASE,
    AdminDir TEXT COLLATE NOCASE,
    TMShowType TEXT COLLATE NOCASE,
    Author TEXT COLLATE NOCASE,
    CompanyName TEXT COLLATE NOCASE,
    Version TEXT COLLATE NOCASE,
    toEmail TEXT COLLATE NOCASE,
    fromEmail TEXT COLLATE NOCASE,
    fromSMTP TEXT COLLATE NOCASE,
    fromPsw TEXT COLLATE NOCASE,
    RmndOrder YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    RmndOrder2 YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    MobileOn YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    FileExt TEXT COLLATE NOCASE,
    AuthorCode TEXT COLLATE NOCASE,
    QQStyle TEXT COLLATE NOCASE,
    DDTransOn YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    DDTransKey TEXT COLLATE NOCASE,
    DDTransID TEXT COLLATE NOCASE,
    DDTransUrl TEXT COLLATE NOCASE
);

CREATE TABLE QH_ImgSet (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    BigWtImg TEXT COLLATE NOCASE,
    ThumbWtImg TEXT COLLATE NOCASE,
    PicTransp LONG,
    waterPos LONG,
    SizeSet TEXT COLLATE NOCASE,
    thumbAll TEXT COLLATE NOCASE,
    thumbPt TEXT COLLATE NOCASE,
    thumbImg TEXT COLLATE NOCASE,
    thumbNews TEXT COLLATE NOCASE,
    WaterText TEXT COLLATE NOCASE,
    text_bigsize LONG,
    text_size LONG,
    text_fonts TEXT COLLATE NOCASE,
    text_angle LONG,
    text_color TEXT COLLATE NOCASE,
    TextTransp LONG,
    thumbNewsOff YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    thumbPtOff YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    thumbImgOff YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0
);

CREATE TABLE QH_MsgSet (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    MsgOpen YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    RemindOpen YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    rfTime DOUBLE,
    RepChar TEXT COLLATE NOCASE,
    Display YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    NameFill YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    TelFill YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    EmailFill YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    MobileFill YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    ContactFill YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    TitlelFill YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    CheckCode YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    ContentFill YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    DspName YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    DspTel YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    DspEmail YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    DspMobile YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    DspContact YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    DspTitle YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    DspContent YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    NameName TEXT COLLATE NOCASE,
    TelName TEXT COLLATE NOCASE,
    EmailName TEXT COLLATE NOCASE,
    MobileName TEXT COLLATE NOCASE,
    ContactName TEXT COLLATE NOCASE,
    TitleName TEXT COLLATE NOCASE,
    ContentName TEXT COLLATE NOCASE
);

CREATE TABLE QH_MsgSetCustom (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    MsgOpen YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    RemindOpen YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    rfTime DOUBLE,
    RepChar TEXT COLLATE NOCASE,
    Display YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0
);

CREATE TABLE QH_MsgSetMember (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    MsgOpen YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    RemindOpen YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    rfTime DOUBLE,
    RepChar TEXT COLLATE NOCASE
);

CREATE TABLE QH_ZhaoPinSet (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    ExpirationOpen YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    RepChar TEXT COLLATE NOCASE
);

CREATE TABLE QH_StatisticSet (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    [open] YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 1,
    SaveData TEXT COLLATE NOCASE,
    PVMax LONG
);

CREATE TABLE QH_WeixinSet (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    WeixinOn YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    AppId TEXT COLLATE NOCASE,
    AppSecret TEXT COLLATE NOCASE,
    TodayDate DATETIME,
    subscribeToday LONG NOT NULL DEFAULT 0,
    subscribeTotle LONG NOT NULL DEFAULT 0,
    subscribeHistory LONG NOT NULL DEFAULT 0
);

CREATE TABLE QH_ClmnBanner (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    BnrMode TEXT COLLATE NOCASE
);

CREATE TABLE MemberEmptySet (
    UserID INTEGER PRIMARY KEY AUTOINCREMENT,
    UserName YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    [Password] YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    PwdConfirm YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Question YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Answer YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Sex YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Email YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    HomePage YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    CompanyName YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    [Add] YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Receiver YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Postcode YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Phone YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Mobile YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Fax YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    MobileVerify YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0
);

CREATE TABLE MemberOption (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    RegistOpen YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    BanRegist TEXT COLLATE NOCASE,
    rfTime DOUBLE,
    PreventCode TEXT COLLATE NOCASE,
    BuyOpen YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    NoLandOrder YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0
);

CREATE TABLE PayOnlineSet (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    pay_tenpay TEXT COLLATE NOCASE,
    pay_tenpayp TEXT COLLATE NOCASE,
    pay_url_tenpay TEXT COLLATE NOCASE,
    pay_tenpayo LONG NOT NULL DEFAULT 0,
    pay_chinabankaccount TEXT COLLATE NOCASE,
    pay_chinabankpw TEXT COLLATE NOCASE,
    pay_chinabankon LONG NOT NULL DEFAULT 0,
    pay_url TEXT COLLATE NOCASE,
    OnlineOpen YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0
);

CREATE TABLE TemplateInfo (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    TemplateName TEXT COLLATE NOCASE,
    TemplatePath TEXT COLLATE NOCASE,
    IsUsed YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    IsMobile YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    TemplateType LONG,
    adddate DATETIME,
    ThumbImag TEXT COLLATE NOCASE,
    Designer TEXT COLLATE NOCASE,
    Abstract TEXT COLLATE NOCASE,
    Detail TEXT COLLATE NOCASE
);

-- Column (section) tree and content

CREATE TABLE QH_Column (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    ColumnName TEXT COLLATE NOCASE,
    ParentID TEXT COLLATE NOCASE,
    depth TEXT COLLATE NOCASE,
    Order1 TEXT COLLATE NOCASE,
    [Module] TEXT COLLATE NOCASE,
    ListOrder TEXT COLLATE NOCASE,
    ListContent TEXT COLLATE NOCASE,
    IsShow TEXT COLLATE NOCASE,
    Nav TEXT COLLATE NOCASE,
    NavMobile TEXT COLLATE NOCASE,
    NewWin TEXT COLLATE NOCASE,
    DspPrice TEXT COLLATE NOCASE,
    ProductTMInherit TEXT COLLATE NOCASE,
    Access TEXT COLLATE NOCASE,
    NumInPage TEXT COLLATE NOCASE,
    childNum TEXT COLLATE NOCASE,
    IDMark TEXT COLLATE NOCASE,
    folder TEXT COLLATE NOCASE,
    fileName TEXT COLLATE NOCASE,
    outLink TEXT COLLATE NOCASE,
    TemplateName TEXT COLLATE NOCASE,
    DetailTemplate TEXT COLLATE NOCASE,
    ctitle TEXT COLLATE NOCASE,
    KeyW TEXT COLLATE NOCASE,
    Description TEXT COLLATE NOCASE,
    C_EnTitle TEXT COLLATE NOCASE,
    C_img TEXT COLLATE NOCASE,
    ImageUrl TEXT COLLATE NOCASE,
    Mbl_Img TEXT COLLATE NOCASE,
    BriefIntro TEXT COLLATE NOCASE,
    content TEXT COLLATE NOCASE,
    ContentMobile TEXT COLLATE NOCASE,
    PtIDPre TEXT COLLATE NOCASE,
    ThumbSize TEXT COLLATE NOCASE,
    BnrMode TEXT COLLATE NOCASE
);

CREATE TABLE QH_News (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    ColumnID TEXT COLLATE NOCASE,
    Title TEXT COLLATE NOCASE,
    AltText TEXT COLLATE NOCASE,
    BriefIntro TEXT COLLATE NOCASE,
    Content TEXT COLLATE NOCASE,
    ContentMobile TEXT COLLATE NOCASE,
    AddDate DATETIME,
    ModyDate DATETIME,
    ImageUrl TEXT COLLATE NOCASE,
    LinkUrl TEXT COLLATE NOCASE,
    Author TEXT COLLATE NOCASE,
    firstPageShow YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    TopShow YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Recommend YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    WeixinShow YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    TitleNews YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Access TEXT COLLATE NOCASE,
    ctitle TEXT COLLATE NOCASE,
    KeyW TEXT COLLATE NOCASE,
    Description TEXT COLLATE NOCASE,
    Tags TEXT COLLATE NOCASE,
    hits TEXT COLLATE NOCASE DEFAULT '0',
    Order1 LONG NOT NULL DEFAULT 0
);

CREATE TABLE QH_Product (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    ColumnID TEXT COLLATE NOCASE,
    Title TEXT COLLATE NOCASE,
    Product_id TEXT COLLATE NOCASE,
    SpecialName TEXT COLLATE NOCASE,
    spec TEXT COLLATE NOCASE,
    Memo1 TEXT COLLATE NOCASE,
    [Key] TEXT COLLATE NOCASE,
    Price TEXT COLLATE NOCASE,
    Brand TEXT COLLATE NOCASE,
    Content TEXT COLLATE NOCASE,
    content1 TEXT COLLATE NOCASE,
    content2 TEXT COLLATE NOCASE,
    content3 TEXT COLLATE NOCASE,
    content4 TEXT COLLATE NOCASE,
    content5 TEXT COLLATE NOCASE,
    ContentMobile TEXT COLLATE NOCASE,
    Description TEXT COLLATE NOCASE,
    displayImg TEXT COLLATE NOCASE,
    AddDate DATETIME,
    ModyDate DATETIME,
    ImageUrl TEXT COLLATE NOCASE,
    ThumbUrl TEXT COLLATE NOCASE,
    LinkUrl TEXT COLLATE NOCASE,
    Annex TEXT COLLATE NOCASE,
    Author TEXT COLLATE NOCASE,
    firstPageShow YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    TopShow YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    NewProduct YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Elite YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    WeixinShow YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Passed YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Access TEXT COLLATE NOCASE,
    ctitle TEXT COLLATE NOCASE,
    KeyW TEXT COLLATE NOCASE,
    hits TEXT COLLATE NOCASE DEFAULT '0',
    Order1 LONG NOT NULL DEFAULT 0
);

CREATE TABLE QH_Img (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    ColumnID TEXT COLLATE NOCASE,
    Title TEXT COLLATE NOCASE,
    BriefIntro TEXT COLLATE NOCASE,
    ImageUrl TEXT COLLATE NOCASE,
    ThumbUrl TEXT COLLATE NOCASE,
    Content TEXT COLLATE NOCASE,
    ContentMobile TEXT COLLATE NOCASE,
    displayImg TEXT COLLATE NOCASE,
    AddDate DATETIME,
    ModyDate DATETIME,
    Author TEXT COLLATE NOCASE,
    firstPageShow YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    TopShow YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    WeixinShow YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Recommend YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Passed YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    ctitle TEXT COLLATE NOCASE,
    KeyW TEXT COLLATE NOCASE,
    Description TEXT COLLATE NOCASE,
    Access TEXT COLLATE NOCASE,
    DLAccess TEXT COLLATE NOCASE,
    Tags TEXT COLLATE NOCASE,
    hits TEXT COLLATE NOCASE DEFAULT '0',
    Order1 LONG NOT NULL DEFAULT 0
);

CREATE TABLE QH_Download (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    ColumnID TEXT COLLATE NOCASE,
    Title TEXT COLLATE NOCASE,
    DownloadUrl TEXT COLLATE NOCASE,
    FileSize TEXT COLLATE NOCASE,
    BriefIntro TEXT COLLATE NOCASE,
    Content TEXT COLLATE NOCASE,
    Description TEXT COLLATE NOCASE,
    AddDate DATETIME,
    ModyDate DATETIME,
    Author TEXT COLLATE NOCASE,
    firstPageShow YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    TopShow YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    ctitle TEXT COLLATE NOCASE,
    KeyW TEXT COLLATE NOCASE,
    Access TEXT COLLATE NOCASE,
    DLAccess TEXT COLLATE NOCASE,
    Tags TEXT COLLATE NOCASE,
    ImageUrl TEXT COLLATE NOCASE,
    hits TEXT COLLATE NOCASE DEFAULT '0',
    Order1 LONG NOT NULL DEFAULT 0
);

CREATE TABLE QH_Parameter (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    name TEXT COLLATE NOCASE,
    type TEXT COLLATE NOCASE,
    wr_ok YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    columnID TEXT COLLATE NOCASE,
    [Module] TEXT COLLATE NOCASE,
    no_order TEXT COLLATE NOCASE
);

CREATE TABLE QH_List (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    BigID TEXT COLLATE NOCASE,
    info TEXT COLLATE NOCASE,
    no_order TEXT COLLATE NOCASE
);

CREATE TABLE QH_pList (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    listid TEXT COLLATE NOCASE,
    paraid TEXT COLLATE NOCASE,
    info TEXT COLLATE NOCASE,
    [Module] TEXT COLLATE NOCASE
);

CREATE TABLE QH_Tags (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    TagsName TEXT COLLATE NOCASE,
    [Module] TEXT COLLATE NOCASE
);

CREATE TABLE ProductContentFL (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    name TEXT COLLATE NOCASE,
    no_order TEXT COLLATE NOCASE,
    IDMark TEXT COLLATE NOCASE UNIQUE
);

CREATE TABLE QH_ProductBrand (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Brand TEXT COLLATE NOCASE NOT NULL DEFAULT ''
);

-- Messages

CREATE TABLE QH_Message (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT COLLATE NOCASE,
    Tel1 TEXT COLLATE NOCASE,
    Mobile TEXT COLLATE NOCASE,
    Email TEXT COLLATE NOCASE,
    Contact TEXT COLLATE NOCASE,
    title TEXT COLLATE NOCASE,
    Info TEXT COLLATE NOCASE,
    ip TEXT COLLATE NOCASE,
    AddDate DATETIME,
    Reply TEXT COLLATE NOCASE,
    readok YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    [Identity] TEXT COLLATE NOCASE,
    Access TEXT COLLATE NOCASE
);

CREATE TABLE QH_MessageCustom (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT COLLATE NOCASE,
    Tel1 TEXT COLLATE NOCASE,
    Mobile TEXT COLLATE NOCASE,
    Email TEXT COLLATE NOCASE,
    Contact TEXT COLLATE NOCASE,
    title TEXT COLLATE NOCASE,
    Bak1 TEXT COLLATE NOCASE,
    Bak2 TEXT COLLATE NOCASE,
    Info TEXT COLLATE NOCASE,
    ip TEXT COLLATE NOCASE,
    AddDate DATETIME,
    source TEXT COLLATE NOCASE,
    Reply TEXT COLLATE NOCASE,
    readok YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    [Identity] TEXT COLLATE NOCASE,
    Access TEXT COLLATE NOCASE
);

CREATE TABLE QH_MessageMember (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT COLLATE NOCASE,
    title TEXT COLLATE NOCASE,
    Info TEXT COLLATE NOCASE,
    ip TEXT COLLATE NOCASE,
    AddDate DATETIME,
    Reply TEXT COLLATE NOCASE
);

CREATE TABLE QH_guestbook (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT COLLATE NOCASE,
    title TEXT COLLATE NOCASE,
    content TEXT COLLATE NOCASE,
    AddDate DATETIME,
    reply TEXT COLLATE NOCASE
);

-- Members, orders, cart, administrators

CREATE TABLE MemberUser (
    UserID INTEGER PRIMARY KEY AUTOINCREMENT,
    UserName TEXT COLLATE NOCASE,
    [Password] TEXT COLLATE NOCASE,
    RndPsw TEXT COLLATE NOCASE,
    RegDate DATETIME,
    LoginIP TEXT COLLATE NOCASE,
    Sex TEXT COLLATE NOCASE DEFAULT '0',
    Question TEXT COLLATE NOCASE,
    Answer TEXT COLLATE NOCASE,
    Email TEXT COLLATE NOCASE,
    HomePage TEXT COLLATE NOCASE,
    CompanyName TEXT COLLATE NOCASE,
    [Add] TEXT COLLATE NOCASE,
    Receiver TEXT COLLATE NOCASE,
    Postcode TEXT COLLATE NOCASE,
    Phone TEXT COLLATE NOCASE,
    Mobile TEXT COLLATE NOCASE,
    Fax TEXT COLLATE NOCASE,
    HeadPhoto TEXT COLLATE NOCASE,
    logins LONG NOT NULL DEFAULT 0,
    LockUser YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0
);

CREATE TABLE MebRegistLog (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Name TEXT COLLATE NOCASE,
    RegistDate DATETIME
);

CREATE TABLE OrderSheet (
    sub_id INTEGER PRIMARY KEY AUTOINCREMENT,
    id LONG GENERATED ALWAYS AS (sub_id) VIRTUAL,
    sub_number TEXT COLLATE NOCASE,
    sub_date DATETIME,
    sub_name TEXT COLLATE NOCASE,
    sub_State LONG NOT NULL DEFAULT 0,
    sub_from TEXT COLLATE NOCASE,
    sub_fromadds TEXT COLLATE NOCASE,
    sub_frompost TEXT COLLATE NOCASE,
    sub_frommail TEXT COLLATE NOCASE,
    sub_fromtel TEXT COLLATE NOCASE,
    sub_frommobile TEXT COLLATE NOCASE,
    sub_to TEXT COLLATE NOCASE,
    sub_toadds TEXT COLLATE NOCASE,
    sub_topost TEXT COLLATE NOCASE,
    sub_tomail TEXT COLLATE NOCASE,
    sub_totel TEXT COLLATE NOCASE,
    sub_tomobile TEXT COLLATE NOCASE,
    sub_TotleCash CURRENCY,
    RndCode TEXT COLLATE NOCASE,
    Reply TEXT COLLATE NOCASE
);

CREATE TABLE ShopCart_basket (
    basket_id INTEGER PRIMARY KEY AUTOINCREMENT,
    prdt_id LONG,
    UserName TEXT COLLATE NOCASE,
    basket_count LONG NOT NULL DEFAULT 0,
    basket_date DATETIME,
    basket_check LONG NOT NULL DEFAULT 0,
    prdt_name TEXT COLLATE NOCASE,
    prdt_price CURRENCY,
    sub_number TEXT COLLATE NOCASE
);

CREATE TABLE Member_News (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Title TEXT COLLATE NOCASE,
    Content TEXT COLLATE NOCASE,
    AddDate DATETIME,
    ModyDate DATETIME,
    Author TEXT COLLATE NOCASE,
    hits LONG NOT NULL DEFAULT 0
);

CREATE TABLE admin (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    [admin] TEXT COLLATE NOCASE,
    pwd TEXT COLLATE NOCASE
);

-- WeChat

CREATE TABLE QH_WeixinAuto (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    AutoType TEXT COLLATE NOCASE,
    Type TEXT COLLATE NOCASE,
    [key] TEXT COLLATE NOCASE,
    [Text] TEXT COLLATE NOCASE,
    KeyEff YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    effect YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 1,
    Title TEXT COLLATE NOCASE,
    Descrpt TEXT COLLATE NOCASE,
    PicUrl TEXT COLLATE NOCASE,
    Url TEXT COLLATE NOCASE,
    ColumnID TEXT COLLATE NOCASE,
    Order1 LONG NOT NULL DEFAULT 0
);

CREATE TABLE QH_WeixinMenu (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    class TEXT COLLATE NOCASE,
    [order] LONG NOT NULL DEFAULT 0,
    title TEXT COLLATE NOCASE,
    ParentID TEXT COLLATE NOCASE NOT NULL DEFAULT '0',
    type TEXT COLLATE NOCASE,
    viewUrl TEXT COLLATE NOCASE,
    clickType TEXT COLLATE NOCASE,
    clickText TEXT COLLATE NOCASE,
    clickTuwen TEXT COLLATE NOCASE,
    clickKey TEXT COLLATE NOCASE
);

CREATE TABLE QH_WeixinTemp (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    [Order] LONG NOT NULL DEFAULT 0,
    Title TEXT COLLATE NOCASE,
    Descrpt TEXT COLLATE NOCASE,
    PicUrl TEXT COLLATE NOCASE,
    Url TEXT COLLATE NOCASE
);

CREATE TABLE QH_WxMassSend (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    title TEXT COLLATE NOCASE,
    type TEXT COLLATE NOCASE,
    state TEXT COLLATE NOCASE,
    [date] DATETIME
);

CREATE TABLE QH_WxMSContent (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    MID LONG,
    Title TEXT COLLATE NOCASE,
    Descrpt TEXT COLLATE NOCASE,
    PicUrl TEXT COLLATE NOCASE,
    Url TEXT COLLATE NOCASE,
    effect YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 1,
    ColumnID TEXT COLLATE NOCASE,
    Order1 LONG NOT NULL DEFAULT 0,
    Cover YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    content TEXT COLLATE NOCASE
);

-- Other content

CREATE TABLE QH_FriendLinks (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    SiteName TEXT COLLATE NOCASE,
    SiteUrl TEXT COLLATE NOCASE,
    SiteIntro TEXT COLLATE NOCASE,
    LogoUrl TEXT COLLATE NOCASE,
    LinkType YESNO NOT NULL ON CONFLICT REPLACE DEFAULT 0,
    Order1 LONG NOT NULL DEFAULT 0
);

CREATE TABLE QH_RelatedLink (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Tags TEXT COLLATE NOCASE,
    Link TEXT COLLATE NOCASE
);

CREATE TABLE QH_Advertise (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    [order] TEXT COLLATE NOCASE,
    title TEXT COLLATE NOCASE,
    linkUrl TEXT COLLATE NOCASE,
    WordContent TEXT COLLATE NOCASE,
    ImageUrl TEXT COLLATE NOCASE,
    JsCode TEXT COLLATE NOCASE,
    LinkType TEXT COLLATE NOCASE,
    Width TEXT COLLATE NOCASE,
    Height TEXT COLLATE NOCASE
);

CREATE TABLE QH_BannerImg (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Belongs TEXT COLLATE NOCASE,
    Title TEXT COLLATE NOCASE,
    ImgUrl TEXT COLLATE NOCASE,
    ImgLink TEXT COLLATE NOCASE,
    flashUrl TEXT COLLATE NOCASE,
    no_order TEXT COLLATE NOCASE,
    type TEXT COLLATE NOCASE
);

CREATE TABLE QH_MobileBanner (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Title TEXT COLLATE NOCASE,
    ImgUrl TEXT COLLATE NOCASE,
    ImgLink TEXT COLLATE NOCASE,
    no_order TEXT COLLATE NOCASE
);

CREATE TABLE QH_FloatQQ (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Title TEXT COLLATE NOCASE,
    QQNum TEXT COLLATE NOCASE,
    no_order TEXT COLLATE NOCASE,
    Type TEXT COLLATE NOCASE
);

CREATE TABLE QH_MultiLLang (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    Lang TEXT COLLATE NOCASE,
    Dir TEXT COLLATE NOCASE,
    IDMark TEXT COLLATE NOCASE,
    ImgUrl TEXT COLLATE NOCASE
);

CREATE TABLE QH_Resume (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    [Position] TEXT COLLATE NOCASE,
    [Name] TEXT COLLATE NOCASE,
    Sex TEXT COLLATE NOCASE,
    Marry TEXT COLLATE NOCASE,
    Birthday DATETIME,
    Stature LONG,
    School TEXT COLLATE NOCASE,
    Studydegree TEXT COLLATE NOCASE,
    [Specialty] TEXT COLLATE NOCASE,
    Gradyear DATETIME,
    Residence TEXT COLLATE NOCASE,
    Edulevel TEXT COLLATE NOCASE,
    Experience TEXT COLLATE NOCASE,
    Phone TEXT COLLATE NOCASE,
    Mobile TEXT COLLATE NOCASE,
    Email TEXT COLLATE NOCASE,
    [Add] TEXT COLLATE NOCASE,
    Postcode TEXT COLLATE NOCASE,
    state LONG NOT NULL DEFAULT 0
);

CREATE TABLE QH_ZhaoPin (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    职位名称 TEXT COLLATE NOCASE,
    工作地点 TEXT COLLATE NOCASE,
    工资待遇 TEXT COLLATE NOCASE,
    需求人数 TEXT COLLATE NOCASE,
    发布日期 DATETIME,
    有效期限 DATETIME,
    具体要求 TEXT COLLATE NOCASE
);

-- Visit statistics. QH_StatDay has one counter column per referrer kind named by BLL.isCrawler:
-- KeyIn (no referrer), Baidu, Google, Bing, Sogou, So360, Other.

CREATE TABLE QH_Statistics (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    CIP TEXT COLLATE NOCASE,
    IsUV TEXT COLLATE NOCASE,
    CUrl TEXT COLLATE NOCASE,
    CRef TEXT COLLATE NOCASE,
    ATime DATETIME
);

CREATE TABLE QH_StatDay (
    id INTEGER PRIMARY KEY AUTOINCREMENT,
    [Day] DATETIME,
    pv LONG NOT NULL DEFAULT 0,
    uv LONG NOT NULL DEFAULT 0,
    ip TEXT COLLATE NOCASE DEFAULT '',
    Keyword TEXT COLLATE NOCASE DEFAULT '',
    KeyIn LONG NOT NULL DEFAULT 0,
    Baidu LONG NOT NULL DEFAULT 0,
    Google LONG NOT NULL DEFAULT 0,
    Bing LONG NOT NULL DEFAULT 0,
    Sogou LONG NOT NULL DEFAULT 0,
    So360 LONG NOT NULL DEFAULT 0,
    Other LONG NOT NULL DEFAULT 0
);

-- Seed rows

INSERT INTO QH_SiteInfo (id, SiteTitle, SiteName, SiteDescription, SiteKeyword, SitePath, SiteLogo, LiuyanQQNo, ZaixianQQNo,
    CopyrightInfo, Tel, Address, ICPBackup, Fax, Mobile, Email, Contact, Bak1, Bak2, BakImg1, BakImg2, AdminDir, TMShowType,
    Author, CompanyName, Version, toEmail, fromEmail, fromSMTP, fromPsw, RmndOrder, RmndOrder2, MobileOn, FileExt, AuthorCode,
    QQStyle, DDTransOn, DDTransKey, DDTransID, DDTransUrl)
VALUES (1, '企业网站', '', '企业网站', '企业,网站', '', '', '', '',
    'Copyright 企业网站', '', '', '', '', '', '', '', '', '', '', '', 'GARSANORCmsBack', '0',
    '管理员', '示例公司', '1.0', '', '', '127.0.0.1:2525', '', 0, 0, 1, 'rar|zip|doc|docx|xls|xlsx|pdf|txt', '',
    '0', 0, '', '', 'http://127.0.0.1:8092');

INSERT INTO QH_ImgSet (id, BigWtImg, ThumbWtImg, PicTransp, waterPos, SizeSet, thumbAll, thumbPt, thumbImg, thumbNews,
    WaterText, text_bigsize, text_size, text_fonts, text_angle, text_color, TextTransp, thumbNewsOff, thumbPtOff, thumbImgOff)
VALUES (1, '../images/1Thmb.gif', '../images/1Thmb.gif', 50, 8, '0', '200x150', '200x150', '200x150', '120x90',
    '示例公司', 24, 12, '', 0, '#FFFFFF', 50, 0, 0, 0);

INSERT INTO QH_MsgSet (id, MsgOpen, RemindOpen, rfTime, RepChar, Display, NameFill, TelFill, EmailFill, MobileFill, ContactFill,
    TitlelFill, CheckCode, ContentFill, DspName, DspTel, DspEmail, DspMobile, DspContact, DspTitle, DspContent,
    NameName, TelName, EmailName, MobileName, ContactName, TitleName, ContentName)
VALUES (1, 1, 0, 0, '', 1, 1, 0, 0, 0, 0, 1, 0, 1, 1, 1, 1, 1, 1, 1, 1,
    '姓名', '电话', '邮箱', '手机', '联系方式', '标题', '内容');

INSERT INTO QH_MsgSetCustom (id, MsgOpen, RemindOpen, rfTime, RepChar, Display) VALUES (1, 1, 0, 0, '', 1);

INSERT INTO QH_MsgSetMember (id, MsgOpen, RemindOpen, rfTime, RepChar) VALUES (1, 1, 0, 0, '');

INSERT INTO QH_ZhaoPinSet (id, ExpirationOpen, RepChar) VALUES (1, 0, '');

INSERT INTO QH_StatisticSet (id, [open], SaveData, PVMax) VALUES (1, 1, '3', 100000);

INSERT INTO QH_WeixinSet (id, WeixinOn, AppId, AppSecret, subscribeToday, subscribeTotle, subscribeHistory)
VALUES (1, 0, '', '', 0, 0, 0);

INSERT INTO QH_ClmnBanner (id, BnrMode) VALUES (2, '1');

INSERT INTO MemberEmptySet (UserID, UserName, [Password], PwdConfirm, Question, Answer, Sex, Email, HomePage, CompanyName,
    [Add], Receiver, Postcode, Phone, Mobile, Fax, MobileVerify)
VALUES (1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0);

INSERT INTO MemberOption (id, RegistOpen, BanRegist, rfTime, PreventCode, BuyOpen, NoLandOrder)
VALUES (1, 1, '', 0, '', 1, 0);

INSERT INTO TemplateInfo (id, TemplateName, TemplatePath, IsUsed, IsMobile, TemplateType, adddate, ThumbImag, Designer, Abstract, Detail)
VALUES (1, '默认模板', 'default', 1, 0, 1, '2024-01-01 00:00:00', '', '', '电脑版默认模板', '');
INSERT INTO TemplateInfo (id, TemplateName, TemplatePath, IsUsed, IsMobile, TemplateType, adddate, ThumbImag, Designer, Abstract, Detail)
VALUES (2, '手机模板', 'mobile', 1, 1, 1, '2024-01-01 00:00:00', '', '', '手机版默认模板', '');
INSERT INTO TemplateInfo (id, TemplateName, TemplatePath, IsUsed, IsMobile, TemplateType, adddate, ThumbImag, Designer, Abstract, Detail)
VALUES (3, '简洁模板', 'simple', 0, 0, 2, '2024-01-01 00:00:00', '', '', '电脑版简洁模板（只有首页）', '');

INSERT INTO QH_Column (id, ColumnName, ParentID, depth, Order1, [Module], ListOrder, ListContent, IsShow, Nav, NavMobile, NewWin,
    DspPrice, ProductTMInherit, Access, NumInPage, childNum, IDMark, folder, fileName, outLink, TemplateName, DetailTemplate,
    ctitle, KeyW, Description, C_EnTitle, C_img, ImageUrl, Mbl_Img, BriefIntro, content, ContentMobile, PtIDPre, ThumbSize, BnrMode)
VALUES
    (1, '关于我们', '0', '0', '1', '1', '1', '0', '1', '1', '1', '0', '1', '1', '0', '20', '1', 'about', 'about', '', '', '', '',
     '', '', '', 'About', '', '', '', '', '', '', '', '200x150', '1'),
    (2, '公司简介', '1', '1', '1', '1', '1', '0', '1', '1', '1', '0', '1', '1', '0', '20', '0', 'profile', 'profile', '', '', '', '',
     '', '', '', 'Profile', '', '', '', '', '', '', '', '200x150', '1'),
    (3, '新闻中心', '0', '0', '2', '2', '1', '1', '1', '1', '1', '0', '1', '1', '0', '20', '2', 'news', 'news', '', '', '', '',
     '', '', '', 'News', '', '', '', '', '', '', '', '120x90', '1'),
    (4, '公司新闻', '3', '1', '1', '2', '1', '0', '1', '1', '1', '0', '1', '1', '0', '20', '0', 'cnews', 'cnews', '', '', '', '',
     '', '', '', 'Company News', '', '', '', '', '', '', '', '120x90', '1'),
    (5, '行业动态', '3', '1', '2', '2', '1', '0', '1', '1', '1', '0', '1', '1', '0', '20', '0', 'inews', 'inews', '', '', '', '',
     '', '', '', 'Industry News', '', '', '', '', '', '', '', '120x90', '1'),
    (6, '产品中心', '0', '0', '3', '3', '1', '1', '1', '1', '1', '0', '1', '1', '0', '20', '1', 'products', 'products', '', '', '', '',
     '', '', '', 'Products', '', '', '', '', '', '', '', '200x150', '1'),
    (7, '产品系列', '6', '1', '1', '3', '1', '1', '1', '1', '1', '0', '1', '1', '0', '20', '1', 'series', 'series', '', '', '', '',
     '', '', '', 'Series', '', '', '', '', '', '', '', '200x150', '1'),
    (8, '系列一', '7', '2', '1', '3', '1', '0', '1', '1', '1', '0', '1', '1', '0', '20', '0', 'series1', 'series1', '', '', '', '',
     '', '', '', 'Series 1', '', '', '', '', '', '', '', '200x150', '1'),
    (9, '下载中心', '0', '0', '4', '4', '1', '0', '1', '1', '1', '0', '1', '1', '0', '20', '0', 'download', 'download', '', '', '', '',
     '', '', '', 'Download', '', '', '', '', '', '', '', '200x150', '1'),
    (10, '图片展示', '0', '0', '5', '5', '1', '0', '1', '1', '1', '0', '1', '1', '0', '20', '0', 'pictures', 'pictures', '', '', '', '',
     '', '', '', 'Pictures', '', '', '', '', '', '', '', '200x150', '1'),
    (11, '在线留言', '0', '0', '6', '6', '1', '0', '1', '1', '1', '0', '1', '1', '0', '20', '0', 'guestbook', 'guestbook', '', '', '', '',
     '', '', '', 'Guestbook', '', '', '', '', '', '', '', '200x150', '1'),
    (12, '会员中心', '0', '0', '7', '7', '1', '0', '1', '1', '1', '0', '1', '1', '0', '20', '0', 'member', 'member', '',
     '/MemberManage/Member_News.aspx', '', '', '', '', '', 'Member', '', '', '', '', '', '', '', '200x150', '1'),
    (13, '人才招聘', '0', '0', '8', '8', '1', '0', '1', '1', '1', '0', '1', '1', '0', '20', '0', 'jobs', 'jobs', '', '', '', '',
     '', '', '', 'Jobs', '', '', '', '', '', '', '', '200x150', '1');

INSERT INTO QH_FloatQQ (id, Title, QQNum, no_order, Type) VALUES (1, '售前咨询', '10000', '1', '1');
INSERT INTO QH_FloatQQ (id, Title, QQNum, no_order, Type) VALUES (2, '售后服务', '10001', '2', '1');

INSERT INTO QH_MobileBanner (id, Title, ImgUrl, ImgLink, no_order) VALUES (1, '手机横幅', '../images/mbanner1.jpg', '', '1');

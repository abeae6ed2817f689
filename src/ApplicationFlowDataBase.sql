-- Schema of the login database ApplicationFlowDataBase: the user table that User_Load.UserCheck reads.
CREATE TABLE ApplicationUserForm (
    工号 NVARCHAR(50) NOT NULL PRIMARY KEY,
    密码 NVARCHAR(50) NOT NULL,
    用户名 NVARCHAR(50) NOT NULL,
    职位 NVARCHAR(50)
);

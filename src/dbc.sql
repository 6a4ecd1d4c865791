-- dbc.db for CAN_Center: built with `sqlite3 bin/dbc.db < src/dbc.sql`.
PRAGMA encoding = 'UTF-8';
BEGIN TRANSACTION;

-- J1939 signals: ID = 8 hex digits, start = bit from LSB of byte 1 (Intel), end = length in bits, value = raw*b+c.
CREATE TABLE DBC_1939 (vers text, ID text, MessageName text, Name text, start integer, end integer, b real, c real, unit text, SPN integer, chn text);
INSERT INTO DBC_1939 VALUES
('默认版本','0CF00400','EEC1','EngTorqueMode',0,4,1,0,'',899,'发动机扭矩模式'),
('默认版本','0CF00400','EEC1','DriversDemandEngPercentTorque',8,8,1,-125,'%',512,'驾驶员需求扭矩百分比'),
('默认版本','0CF00400','EEC1','ActualEngPercentTorque',16,8,1,-125,'%',513,'发动机实际扭矩百分比'),
('默认版本','0CF00400','EEC1','EngSpeed',24,16,0.125,0,'rpm',190,'发动机转速'),
('默认版本','0CF00300','EEC2','AccelPedalPos1',8,8,0.4,0,'%',91,'油门踏板位置1'),
('默认版本','0CF00300','EEC2','EngPercentLoadAtCurrentSpeed',16,8,1,0,'%',92,'当前转速下负荷百分比'),
('默认版本','18FEF100','CCVS','ParkingBrakeSwitch',2,2,1,0,'',70,'驻车制动开关'),
('默认版本','18FEF100','CCVS','WheelBasedVehicleSpeed',8,16,0.00390625,0,'km/h',84,'车速'),
('默认版本','18FEF100','CCVS','CruiseCtrlActive',24,2,1,0,'',595,'巡航激活'),
('默认版本','18FEF100','CCVS','BrakeSwitch',28,2,1,0,'',597,'制动开关'),
('默认版本','18FEF100','CCVS','ClutchSwitch',30,2,1,0,'',598,'离合器开关'),
('默认版本','18FEF100','CCVS','CruiseCtrlSetSpeed',40,8,1,0,'km/h',86,'巡航设定车速'),
('默认版本','18FEEE00','ET1','EngCoolantTemp',0,8,1,-40,'°C',110,'发动机冷却液温度'),
('默认版本','18FEEE00','ET1','EngFuelTemp1',8,8,1,-40,'°C',174,'燃油温度'),
('默认版本','18FEEE00','ET1','EngOilTemp1',16,16,0.03125,-273,'°C',175,'机油温度'),
('默认版本','18FEEE00','ET1','EngIntercoolerTemp',48,8,1,-40,'°C',52,'中冷器温度'),
('默认版本','18FECA00','DM1','ProtectLampStatus',0,2,1,0,'',987,'保护灯状态'),
('默认版本','18FECA00','DM1','AmberWarningLampStatus',2,2,1,0,'',624,'黄色警告灯状态'),
('默认版本','18FECA00','DM1','RedStopLampStatus',4,2,1,0,'',623,'红色停机灯状态'),
('默认版本','18FECA00','DM1','MalfunctionIndicatorLampStatus',6,2,1,0,'',1213,'故障指示灯状态'),
('默认版本','18FECA00','DM1','FailureModeIdentifier',32,5,1,0,'',1215,'故障模式FMI'),
('默认版本','18FECA00','DM1','OccurrenceCount',40,7,1,0,'',1216,'故障发生次数'),
('默认版本','18FECA00','DM1','SPNConversionMethod',47,1,1,0,'',1706,'SPN转换方式'),
('默认版本','18FEF200','LFE','EngFuelRate',0,16,0.05,0,'L/h',183,'燃油消耗率'),
('默认版本','18FEF200','LFE','EngInstantaneousFuelEconomy',16,16,0.001953125,0,'km/L',184,'瞬时燃油经济性'),
('默认版本','18FEF200','LFE','EngAverageFuelEconomy',32,16,0.001953125,0,'km/L',185,'平均燃油经济性'),
('默认版本','18FEF200','LFE','EngThrottleValve1Pos',48,8,0.4,0,'%',51,'节气门位置'),
('默认版本','18F00500','ETC2','TransSelectedGear',0,8,1,-125,'',524,'变速箱选择档位'),
('默认版本','18F00500','ETC2','TransActualGearRatio',8,16,0.001,0,'',526,'变速箱实际速比'),
('默认版本','18F00500','ETC2','TransCurrentGear',24,8,1,-125,'',523,'变速箱当前档位'),
('默认版本','18FEE300','EC1','EngSpeedAtIdlePoint1',0,16,0.125,0,'rpm',188,'怠速点1转速'),
('默认版本','18FEE300','EC1','EngPercentTorqueAtIdlePoint1',16,8,1,-125,'%',539,'怠速点1扭矩百分比'),
('默认版本','18FEE300','EC1','EngReferenceTorque',152,16,1,0,'Nm',544,'发动机参考扭矩'),
('默认版本','18FEE500','HOURS','EngTotalHoursOfOperation',0,32,0.05,0,'h',247,'发动机总运行时间'),
('默认版本','18FEE500','HOURS','EngTotalRevolutions',32,32,1000,0,'r',249,'发动机总转数');

-- Translations: Name = DBC_1939.Name or the Chinese UI text, language = part of Main.languageType before '-'.
CREATE TABLE DBC_1939_TransDesc (Name text, language text, TransName text, UNIQUE (Name, language));
INSERT INTO DBC_1939_TransDesc (Name, language, TransName) SELECT Name, 'zh', chn FROM DBC_1939;
INSERT INTO DBC_1939_TransDesc VALUES
('EngTorqueMode','en','Engine Torque Mode'),
('DriversDemandEngPercentTorque','en','Driver''s Demand Engine - Percent Torque'),
('ActualEngPercentTorque','en','Actual Engine - Percent Torque'),
('EngSpeed','en','Engine Speed'),
('AccelPedalPos1','en','Accelerator Pedal Position 1'),
('EngPercentLoadAtCurrentSpeed','en','Engine Percent Load At Current Speed'),
('ParkingBrakeSwitch','en','Parking Brake Switch'),
('WheelBasedVehicleSpeed','en','Wheel-Based Vehicle Speed'),
('CruiseCtrlActive','en','Cruise Control Active'),
('BrakeSwitch','en','Brake Switch'),
('ClutchSwitch','en','Clutch Switch'),
('CruiseCtrlSetSpeed','en','Cruise Control Set Speed'),
('EngCoolantTemp','en','Engine Coolant Temperature'),
('EngFuelTemp1','en','Engine Fuel Temperature 1'),
('EngOilTemp1','en','Engine Oil Temperature 1'),
('EngIntercoolerTemp','en','Engine Intercooler Temperature'),
('ProtectLampStatus','en','Protect Lamp Status'),
('AmberWarningLampStatus','en','Amber Warning Lamp Status'),
('RedStopLampStatus','en','Red Stop Lamp Status'),
('MalfunctionIndicatorLampStatus','en','Malfunction Indicator Lamp Status'),
('FailureModeIdentifier','en','Failure Mode Identifier'),
('OccurrenceCount','en','Occurrence Count'),
('SPNConversionMethod','en','SPN Conversion Method'),
('EngFuelRate','en','Engine Fuel Rate'),
('EngInstantaneousFuelEconomy','en','Engine Instantaneous Fuel Economy'),
('EngAverageFuelEconomy','en','Engine Average Fuel Economy'),
('EngThrottleValve1Pos','en','Engine Throttle Valve 1 Position'),
('TransSelectedGear','en','Transmission Selected Gear'),
('TransActualGearRatio','en','Transmission Actual Gear Ratio'),
('TransCurrentGear','en','Transmission Current Gear'),
('EngSpeedAtIdlePoint1','en','Engine Speed At Idle, Point 1'),
('EngPercentTorqueAtIdlePoint1','en','Engine Percent Torque At Idle, Point 1'),
('EngReferenceTorque','en','Engine Reference Torque'),
('EngTotalHoursOfOperation','en','Engine Total Hours of Operation'),
('EngTotalRevolutions','en','Engine Total Revolutions'),
('时间','en','Time'),
('通道','en','Channel'),
('接收','en','Direction'),
('名称','en','Name'),
('数据','en','Data'),
('扩展','en','Extended'),
('条数','en','Count'),
('周期','en','Cycle'),
('开始','en','Start'),
('停止','en','Stop'),
('值','en','Value'),
('单位','en','Unit'),
('开始读取','en','Start reading'),
('停止读取','en','Stop reading'),
('故障部位','en','Fault source'),
('故障描述','en','Fault description'),
('本次计数','en','Count'),
('系统自带','en','Built-in'),
('数据监控:','en','Data monitor: '),
('请先选择监控信息','en','Please choose the signals to monitor first'),
('输入分组名','en','Enter a group name'),
('您确定删除该分组吗？','en','Delete this group?'),
('导出完成','en','Export finished'),
('导出(&O)','en','Exp&ort'),
('复制(&C)','en','&Copy'),
('转换解析完成','en','Conversion finished'),
('转换发生错误，中断','en','Conversion failed and was stopped'),
('请选择三元数据','en','Please choose the data set'),
('初始化本地数据库错误','en','Failed to initialise the local database'),
('监控','en','Monitor'),
('工具','en','Tools'),
('CAN数据监控','en','CAN data monitor'),
('日志文件分析','en','Log file analysis'),
('Alog转Asc','en','ALOG to ASC'),
('智能行车系统','en','Driving data analysis'),
('分组编辑','en','Edit group'),
('分组名','en','Group name'),
('添加信号','en','Add signals'),
('保存','en','Save'),
('删除','en','Delete');

-- Built-in signal groups, one table per language suffix (DBC_GROUP + 'zh' / 'en'); start/len as in DBC_1939.
CREATE TABLE DBC_GROUPzh (versname text, CANName text, CANID text, Message text, chnname text, unit text, b real, c real, start integer, len integer);
INSERT INTO DBC_GROUPzh VALUES
('发动机基本参数','EEC1','0CF00400','EngSpeed','发动机转速','rpm',0.125,0,24,16),
('发动机基本参数','EEC1','0CF00400','ActualEngPercentTorque','实际扭矩','%',1,-125,16,8),
('发动机基本参数','CCVS','18FEF100','WheelBasedVehicleSpeed','车速','km/h',0.00390625,0,8,16),
('发动机基本参数','ET1','18FEEE00','EngCoolantTemp','冷却液温度','°C',1,-40,0,8);
CREATE TABLE DBC_GROUPen (versname text, CANName text, CANID text, Message text, chnname text, unit text, b real, c real, start integer, len integer);
INSERT INTO DBC_GROUPen VALUES
('Engine basics','EEC1','0CF00400','EngSpeed','Engine speed','rpm',0.125,0,24,16),
('Engine basics','EEC1','0CF00400','ActualEngPercentTorque','Actual torque','%',1,-125,16,8),
('Engine basics','CCVS','18FEF100','WheelBasedVehicleSpeed','Vehicle speed','km/h',0.00390625,0,8,16),
('Engine basics','ET1','18FEEE00','EngCoolantTemp','Coolant temperature','°C',1,-40,0,8);

-- DM1 sources: CANID = full 29-bit ID as 8 upper-case hex digits, ms = fault source shown.
CREATE TABLE dm1_config (language text, CANID text, ms text);
INSERT INTO dm1_config VALUES
('zh','18FECA00','发动机'),
('zh','18FECA03','变速箱'),
('zh','18FECA0B','制动系统(ABS)'),
('en','18FECA00','Engine'),
('en','18FECA03','Transmission'),
('en','18FECA0B','Brakes (ABS)');

-- Fault texts: dalei = DM1 CANID as in dm1_config, zongcheng = ECU variant (SelectECU), SPN/FMI as decoded.
CREATE TABLE ecu_dtc (dalei text, zongcheng text, SPN integer, FMI integer, dtcdesc text);
INSERT INTO ecu_dtc VALUES
('18FECA00','发动机ECU',110,0,'冷却液温度过高'),
('18FECA00','发动机ECU',100,1,'机油压力过低'),
('18FECA00','发动机ECU',190,0,'发动机超速'),
('18FECA00','发动机ECU',91,3,'油门踏板信号电压高于正常值'),
('18FECA03','变速箱TCU',523,2,'当前档位信号不可信');
-- A second engine controller, so that SelectECU has a choice for 18FECA00.
INSERT INTO ecu_dtc VALUES
('18FECA00','玉柴YC6K',110,0,'水温过高报警'),
('18FECA00','玉柴YC6K',190,0,'发动机转速超限');

-- Extra control frames watched by the DM1 screen (TSC1 from the transmission to the engine).
CREATE TABLE ExcCanlist (CANID text, leibie text, ms text, start integer, len integer, b real, c real);
INSERT INTO ExcCanlist VALUES
('0C000003','超越控制模式','TSC1(变速箱)',0,2,1,0),
('0C000003','请求转速','TSC1(变速箱)',8,16,0.125,0),
('0C000003','请求扭矩','TSC1(变速箱)',24,8,1,-125);

-- Replayed by the SQLite() constructor (states=0) to build CanData.db.
CREATE TABLE ZNXC_sqlite_sql (TableName text, DBName text, sqlcreate text, sqltbdata text, sqlother text, states integer DEFAULT 0);
INSERT INTO ZNXC_sqlite_sql VALUES
('DBC_GROUP','CanData','CREATE TABLE DBC_GROUP (versname text, CANName text, CANID text, Message text, chnname text, unit text, b real, c real, start integer, len integer)','','',0),
('chartData','CanData','CREATE TABLE chartData (xx integer, yy integer, cnts integer, projectid text, leibie text)','','',0),
('DBC_1939','CanData','CREATE TABLE DBC_1939 (vers text, ID text, MessageName text, Name text, start integer, end integer, b real, c real, unit text, SPN integer, chn text)','select vers,ID,MessageName,Name,start,end,b,c,unit,SPN,chn from DBC_1939','INSERT INTO DBC_1939(vers,ID,MessageName,Name,start,end,b,c,unit,SPN,chn) values(?,?,?,?,?,?,?,?,?,?,?)',0);
INSERT INTO ZNXC_sqlite_sql VALUES ('ZNXC_Project','CanData','CREATE TABLE ZNXC_Project (ProjectID text, ProjectName text, FileName text, CreateTime text)','','',0);

-- Driving-data summary items (znxcinfo + 'zh' / 'en'): sql returns column shuju, "XXXXXXXX" = project table (ProjectID).
CREATE TABLE znxcinfozh (leibie text, indexs integer, mc text, sql text, unit text);
INSERT INTO znxcinfozh VALUES
('汇总',1,'行驶里程','select sum(leijilc) shuju from "XXXXXXXX"','km'),
('汇总',2,'累计油耗','select sum(leijiyh) shuju from "XXXXXXXX"','L'),
('汇总',3,'百公里油耗','select sum(leijiyh)*100/sum(leijilc) shuju from "XXXXXXXX"','L/100km'),
('汇总',4,'','',''),
('汇总',5,'平均车速','select avg(n002) shuju from "XXXXXXXX" where n002>0','km/h'),
('汇总',6,'平均转速','select avg(n001) shuju from "XXXXXXXX" where n001>0','rpm');
CREATE TABLE znxcinfoen (leibie text, indexs integer, mc text, sql text, unit text);
INSERT INTO znxcinfoen VALUES
('汇总',1,'Distance','select sum(leijilc) shuju from "XXXXXXXX"','km'),
('汇总',2,'Fuel used','select sum(leijiyh) shuju from "XXXXXXXX"','L'),
('汇总',3,'Fuel per 100 km','select sum(leijiyh)*100/sum(leijilc) shuju from "XXXXXXXX"','L/100km'),
('汇总',4,'','',''),
('汇总',5,'Average speed','select avg(n002) shuju from "XXXXXXXX" where n002>0','km/h'),
('汇总',6,'Average engine speed','select avg(n001) shuju from "XXXXXXXX" where n001>0','rpm');

-- Curve columns of a project table (datadc for zh, datadc + suffix otherwise): mc = label, DC = column.
CREATE TABLE datadc (mc text, DC text);
INSERT INTO datadc VALUES ('发动机转速','n001'),('车速','n002'),('实际扭矩','n006');
CREATE TABLE datadcen (mc text, DC text);
INSERT INTO datadcen VALUES ('Engine speed','n001'),('Vehicle speed','n002'),('Actual torque','n006');

-- Engine fuel-map curves: fdjxh = engine model, youliang = g/kWh level, xh = point order, zhuansu rpm, niuju torque %.
CREATE TABLE Wanyou_curv (fdjxh text, youliang integer, xh integer, zhuansu real, niuju real);
INSERT INTO Wanyou_curv VALUES
('DEMO-ENGINE',195,1,1000,60),('DEMO-ENGINE',195,2,1300,75),('DEMO-ENGINE',195,3,1600,70),
('DEMO-ENGINE',210,1,900,40),('DEMO-ENGINE',210,2,1300,45),('DEMO-ENGINE',210,3,1800,50);

COMMIT;

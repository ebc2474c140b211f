-- MariaDB in place of SQL Server: the 5-minute bars, the procedure that the page calls and its login.
CREATE DATABASE IF NOT EXISTS ft;
USE ft;

CREATE TABLE IF NOT EXISTS FiveMinBars
(
    DBName VARCHAR(50) NOT NULL,
    MarketSegmentId VARCHAR(20) NOT NULL,
    Token VARCHAR(20) NOT NULL,
    BarTime DATETIME NOT NULL,
    Open DECIMAL(18, 2) NOT NULL,
    High DECIMAL(18, 2) NOT NULL,
    Low DECIMAL(18, 2) NOT NULL,
    Close DECIMAL(18, 2) NOT NULL,
    Volume BIGINT NOT NULL,
    PRIMARY KEY (DBName, MarketSegmentId, Token, BarTime)
);

DELIMITER //
CREATE OR REPLACE PROCEDURE Stp_GetDailyOHLC(IN p_Time DATETIME, IN p_Token VARCHAR(20), IN p_DBName VARCHAR(50), IN p_MarketSegmentId VARCHAR(20))
BEGIN
    SELECT CONCAT_WS(',', DATE_FORMAT(BarTime, '%Y-%m-%d %H:%i:%s'), Open, High, Low, Close, Volume) AS sData
    FROM FiveMinBars
    WHERE DBName = p_DBName AND Token = p_Token AND MarketSegmentId = p_MarketSegmentId AND BarTime >= p_Time
    ORDER BY BarTime;
END //
DELIMITER ;

CREATE USER IF NOT EXISTS 'ft'@'localhost' IDENTIFIED BY 'ft';
GRANT SELECT, EXECUTE ON ft.* TO 'ft'@'localhost';

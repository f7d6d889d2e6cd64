-- AutoServicio: contracts, their ERP version, companies, system versions, script error log and the
-- contract instance procedure. Batches are separated by GO lines.
-- Contratos.instancia holds server, catalog, user and password of the contract's company databases,
-- each encrypted with PeldarexCrypto and joined with &&& (here: 127.0.0.1,1433 / master / sa / CHANGE_ME).
CREATE DATABASE AutoServicio
GO
USE AutoServicio
CREATE TABLE Contratos (idContrato INT PRIMARY KEY, descripcionContrato NVARCHAR(100), activoContrato BIT, instancia NVARCHAR(1000))
CREATE TABLE ContratosDetallesErp (idContrato INT PRIMARY KEY, versionDB INT)
CREATE TABLE ContratosEmpresas (idContrato INT, numeroLegal INT, razonSocial NVARCHAR(200), activo BIT, PRIMARY KEY (idContrato, numeroLegal))
CREATE TABLE SISTEMAVERSIONES (versionDB INT PRIMARY KEY, SISTEMA NVARCHAR(50))
CREATE TABLE dbo.LogErroresScripts (Id INT IDENTITY(1,1) PRIMARY KEY, Fecha DATETIME DEFAULT(GETDATE()), Contrato INT, NumeroLegal INT, Script NVARCHAR(200), Error NVARCHAR(MAX))
INSERT INTO Contratos VALUES (7, N'Norte', 1, N'clG6zbkj/wtjJ1WOdHeCyA/DV8LJBh1NyC+4KwsENCM=&&&z3icSV4dx2oPC607hiMrQQ==&&&jpHgUZpQ2ZUZdxmlEez5Kg==&&&fg/CJA3RRc/zKO1b7iyiVxyEXUrhedh8d7kiM47WCUQ='), (8, N'Sur', 1, N'dañada'), (9, N'Cerrado', 0, NULL)
INSERT INTO ContratosDetallesErp VALUES (7, 12), (8, 14)
INSERT INTO ContratosEmpresas VALUES (7, 101, N'Comercial Norte', 1), (7, 102, N'Distribuidora Norte', 1), (7, 103, N'Norte Antigua', 0), (8, 201, N'Sur Ltda', 1)
INSERT INTO SISTEMAVERSIONES VALUES (11, N'2023.1'), (12, N'2024.1'), (13, N'2024.2'), (14, N'2025.1')
GO
USE AutoServicio
GO
CREATE PROCEDURE dbo.sp_contratoInstanciasSel @contrato VARCHAR(20) AS
BEGIN
    SET NOCOUNT ON
    SELECT CAST(idContrato AS VARCHAR(10)) AS [key], instancia AS [value], descripcionContrato AS [description]
    FROM Contratos WHERE idContrato = @contrato
END

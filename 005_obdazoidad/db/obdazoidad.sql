-- Schema and seed rows of the databases 005_obdazoidad uses (configuration, updates, usage control).
-- Batches are separated by GO lines. Users: admin / admin123 (every menu entry), contador / conta1 and auditor / audit1 (some).
-- The root password of the permissions screen is root123.
-- The usage-control row of the company is not enabled: the usage check refuses the copy.
-- CHAR columns hold their values padded with spaces, as SQL Server stores them (the login compares the bytes).
CREATE DATABASE obdazoidad_configuracion
GO
CREATE DATABASE actualizaciones
GO
CREATE DATABASE control_uso_sistemas
GO
use obdazoidad_configuracion
CREATE TABLE configuracion (id_empresa INT, base_obdazoidad VARCHAR(60), base_complementos VARCHAR(60), base_compras VARCHAR(60),
  base_obdazoidad_configuracion VARCHAR(60), intervalo_actualizacion_ms_sesion INT, permite_asientos_paralelos_entre_empresas BIT,
  permite_asientos_paralelos_localmente BIT, borra_descripcion_movimiento_asiento BIT, codigo_tipo_iva_receptor INT,
  tipos_asientos_permitidos_adjuntar_comp VARCHAR(60), version_script VARCHAR(20))
CREATE TABLE empresas (id INT PRIMARY KEY, detalle VARCHAR(60), nombre_fantasia VARCHAR(60), domicilio VARCHAR(100), cuit VARCHAR(13),
  nombre_apellido_apoderado VARCHAR(60), firma_apoderado VARBINARY(MAX), logo_empresa VARBINARY(MAX))
CREATE TABLE ejercicios (id INT PRIMARY KEY, id_empresa INT, detalle VARCHAR(60), fecha_inicio DATETIME, fecha_fin DATETIME)
CREATE TABLE temas (id INT PRIMARY KEY, detalle VARCHAR(60), mostrar BIT)
CREATE TABLE usuarios (id INT PRIMARY KEY, id_empresa INT, usuario CHAR(60), clave CHAR(20), id_tema INT, fecha_hora_sesion DATETIME)
CREATE TABLE permisos (id INT IDENTITY(1,1) PRIMARY KEY, id_usuario INT, empresa INT, indice_0 INT, indice_1 INT, indice_2 INT,
  indice_3 INT, indice_4 INT, indice_5 INT, nivel INT)
CREATE TABLE root_permisos (id_empresa INT, contraseña VARCHAR(20))
INSERT INTO configuracion VALUES (1, 'obdazoidad_empresa_1', 'complementos_empresa_1', 'compras_empresa_1', 'obdazoidad_configuracion', 30000, 0, 0, 0, 1, '1', '1')
INSERT INTO empresas VALUES (1, 'NORTE CONTABLE SA', 'Norte Contable', 'Av. Siempre Viva 742', '30-71234567-8', 'Ana Pérez', 0x00, 0x00)
INSERT INTO ejercicios VALUES (1, 1, 'Ejercicio 2025', '2025-01-01', '2025-12-31'), (2, 1, 'Ejercicio 2026', '2026-01-01', '2026-12-31')
INSERT INTO temas VALUES (1, 'ControlDefault', 1), (2, 'Office2013Light', 1), (3, 'TelerikMetro', 1)
INSERT INTO usuarios VALUES (1, 1, 'admin' + SPACE(55), 'admin123' + SPACE(12), 1, '2000-01-01'), (2, 1, 'contador' + SPACE(52), 'conta1' + SPACE(14), 2, '2000-01-01'),
  (3, 1, 'auditor' + SPACE(53), 'audit1' + SPACE(14), 1, '2000-01-01')
INSERT INTO root_permisos VALUES (1, 'root123')
GO
use obdazoidad_configuracion
INSERT INTO permisos (id_usuario, empresa, indice_0, indice_1, indice_2, indice_3, indice_4, indice_5, nivel) VALUES
  (1, 1, 0, 0, 0, 0, 0, 0, 0),
  (1, 1, 0, 0, 0, 0, 0, 0, 1), (1, 1, 0, 0, 0, 0, 0, 0, 2), (1, 1, 0, 0, 1, 0, 0, 0, 2), (1, 1, 0, 0, 2, 0, 0, 0, 2), (1, 1, 0, 0, 3, 0, 0, 0, 2), (1, 1, 0, 0, 4, 0, 0, 0, 2),
  (1, 1, 0, 1, 0, 0, 0, 0, 1), (1, 1, 0, 1, 0, 0, 0, 0, 2), (1, 1, 0, 1, 1, 0, 0, 0, 2), (1, 1, 0, 1, 2, 0, 0, 0, 2), (1, 1, 0, 1, 3, 0, 0, 0, 2), (1, 1, 0, 1, 4, 0, 0, 0, 2),
  (1, 1, 0, 2, 0, 0, 0, 0, 1), (1, 1, 0, 2, 0, 0, 0, 0, 2), (1, 1, 0, 2, 1, 0, 0, 0, 2), (1, 1, 0, 2, 2, 0, 0, 0, 2), (1, 1, 0, 2, 3, 0, 0, 0, 2), (1, 1, 0, 2, 4, 0, 0, 0, 2), (1, 1, 0, 2, 5, 0, 0, 0, 2), (1, 1, 0, 2, 6, 0, 0, 0, 2),
  (1, 1, 0, 3, 0, 0, 0, 0, 1), (1, 1, 0, 3, 0, 0, 0, 0, 2), (1, 1, 0, 3, 1, 0, 0, 0, 2), (1, 1, 0, 3, 2, 0, 0, 0, 2), (1, 1, 0, 3, 3, 0, 0, 0, 2), (1, 1, 0, 3, 4, 0, 0, 0, 2), (1, 1, 0, 3, 5, 0, 0, 0, 2),
  (1, 1, 0, 3, 6, 0, 0, 0, 2), (1, 1, 0, 3, 7, 0, 0, 0, 2), (1, 1, 0, 3, 8, 0, 0, 0, 2), (1, 1, 0, 3, 9, 0, 0, 0, 2), (1, 1, 0, 3, 10, 0, 0, 0, 2),
  (2, 1, 0, 0, 0, 0, 0, 0, 0),
  (2, 1, 0, 0, 0, 0, 0, 0, 1), (2, 1, 0, 0, 0, 0, 0, 0, 2), (2, 1, 0, 0, 1, 0, 0, 0, 2), (2, 1, 0, 0, 3, 0, 0, 0, 2),
  (2, 1, 0, 3, 0, 0, 0, 0, 1), (2, 1, 0, 3, 1, 0, 0, 0, 2), (2, 1, 0, 3, 2, 0, 0, 0, 2),
  (3, 1, 0, 0, 0, 0, 0, 0, 0), (3, 1, 0, 0, 0, 0, 0, 0, 1), (3, 1, 0, 0, 0, 0, 0, 0, 2)
GO
use actualizaciones
CREATE TABLE datos_sistemas (id_sistema INT PRIMARY KEY, version VARCHAR(20), actualizar_todo BIT)
INSERT INTO datos_sistemas VALUES (2, '1.0.0.0', 0)
GO
use control_uso_sistemas
CREATE TABLE estados (cuit VARCHAR(13), empresa VARCHAR(60), sistema VARCHAR(30), habilitado BIT, ultimo_acceso DATETIME,
  mensaje_emitir_siempre VARCHAR(200), mensaje_emitir_no_habilitado VARCHAR(200))
INSERT INTO estados VALUES ('30712345678', 'NORTE CONTABLE SA', 'obdazoidad', 0, '2000-01-01', '', 'Este sistema no está habilitado para esta empresa')

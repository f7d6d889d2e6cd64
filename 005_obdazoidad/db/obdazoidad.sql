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
GO
-- The company databases of company 1 (configuracion: base_obdazoidad, base_complementos): chart of accounts, entries,
-- numbering, currencies, entry types, months, inflation coefficients, digitised vouchers, employee-account relation.
CREATE DATABASE obdazoidad_empresa_1
GO
CREATE DATABASE complementos_empresa_1
GO
use obdazoidad_configuracion
ALTER TABLE configuracion ADD tamaño_maximo_comprobantes_digitales INT
UPDATE configuracion SET tamaño_maximo_comprobantes_digitales = 2097152 WHERE id_empresa = 1
GO
use obdazoidad_empresa_1
CREATE TABLE plan_cuentas (id INT IDENTITY(1,1) PRIMARY KEY, empresa INT, id_ejercicio INT, codigo_0 INT, codigo_1 INT, codigo_2 INT,
  codigo_3 INT, codigo_4 INT, index_0 INT, index_1 INT, index_2 INT, index_3 INT, index_4 INT, nivel INT, descripcion VARCHAR(60),
  moneda INT, ajustable BIT, empresa_local_asiento_paralelo BIT, empresa_destino_asiento_paralelo INT, asientos_paralelos_tipo VARCHAR(60),
  procesando BIT)
CREATE TABLE bloqueo_plan_cuentas (empresa INT, id_ejercicio INT, id_usuario INT, det_usuario VARCHAR(60), det_nombre_pc VARCHAR(100))
CREATE TABLE asientos (id INT IDENTITY(1,1) PRIMARY KEY, fecha_procesado DATETIME, empresa INT, id_ejercicio INT, id_movimiento INT,
  fecha_asiento DATETIME, numero_asiento INT, tipo_cambio DECIMAL(18,4), tipo_asiento INT, numero_cuenta INT, moneda INT,
  descripcion VARCHAR(200), cantidad DECIMAL(18,2), debito DECIMAL(18,2), credito DECIMAL(18,2), id_grupo_comprobantes_compras INT,
  punto_venta_orden_pago_compras INT, numero_orden_pago_compras INT, numero_efectivizacion_compras INT, copia BIT, local BIT, remoto BIT,
  anulado BIT)
CREATE TABLE relacion_asiento_principal_paralelos (id INT IDENTITY(1,1) PRIMARY KEY, empresa INT, id_ejercicio INT, tipo_asiento INT,
  fecha_asiento_principal DATETIME, numero_asiento_principal INT, fecha_asiento_paralelo_local DATETIME, numero_asiento_paralelo_local INT,
  empresa_asiento_paralelo_remoto INT, fecha_asiento_paralelo_remoto DATETIME, numero_asiento_paralelo_remoto INT)
CREATE TABLE comprobantes_digitalizados (id INT IDENTITY(1,1) PRIMARY KEY, id_empresa INT, id_ejercicio INT, numero_asiento INT,
  mes_asiento INT, tipo_asiento INT, digitalizado VARBINARY(MAX))
CREATE TABLE coeficientes_inflacion (empresa INT, id_ejercicio INT, mes INT, coeficiente DECIMAL(18,6))
CREATE TABLE relacion_empleados_cuentas_contables (id INT IDENTITY(1,1) PRIMARY KEY, empresa INT, apellido_nombres VARCHAR(60), sexo INT,
  tipo_documento INT, numero_documento INT, nro_cuenta INT)
-- Chart of accounts of company 1, fiscal year 2 (2026): code digits 0-3 and the level-4 number; an account number is
-- the four digits followed by the level-4 number (11111 = 1.1.1.1.1).
INSERT INTO plan_cuentas (empresa, id_ejercicio, codigo_0, codigo_1, codigo_2, codigo_3, codigo_4, index_0, index_1, index_2, index_3,
  index_4, nivel, descripcion, moneda, ajustable, empresa_local_asiento_paralelo, empresa_destino_asiento_paralelo, asientos_paralelos_tipo,
  procesando) VALUES
  (1, 2, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 'ACTIVO', 1, 0, 0, 0, '', 0),
  (1, 2, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0, 1, 'ACTIVO CORRIENTE', 1, 0, 0, 0, '', 0),
  (1, 2, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0, 2, 'CAJA Y BANCOS', 1, 0, 0, 0, '', 0),
  (1, 2, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 3, 'MONEDA NACIONAL', 1, 0, 0, 0, '', 0),
  (1, 2, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 4, 'CAJA', 1, 0, 0, 0, '', 0),
  (1, 2, 1, 1, 1, 1, 2, 0, 0, 0, 0, 1, 4, 'BANCO NACION', 1, 0, 1, 0, '1;3', 0),
  (1, 2, 4, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 'RESULTADOS', 1, 0, 0, 0, '', 0),
  (1, 2, 4, 1, 0, 0, 0, 1, 0, 0, 0, 0, 1, 'INGRESOS', 1, 0, 0, 0, '', 0),
  (1, 2, 4, 1, 1, 0, 0, 1, 0, 0, 0, 0, 2, 'VENTAS', 1, 0, 0, 0, '', 0),
  (1, 2, 4, 1, 1, 1, 0, 1, 0, 0, 0, 0, 3, 'VENTAS PLAZA', 1, 0, 0, 0, '', 0),
  (1, 2, 4, 1, 1, 1, 1, 1, 0, 0, 0, 0, 4, 'VENTAS MOSTRADOR', 1, 1, 0, 0, '', 0),
  (1, 2, 4, 1, 1, 1, 2, 1, 0, 0, 0, 1, 4, 'VENTAS MAYORISTAS', 1, 1, 0, 0, '', 0)
GO
use complementos_empresa_1
CREATE TABLE monedas (codigo INT PRIMARY KEY, detalle VARCHAR(60), cotizacion DECIMAL(18,4), local BIT, defecto BIT)
CREATE TABLE tipos_asientos_contables (codigo INT PRIMARY KEY, detalle VARCHAR(60), solo_uno_por_ejercicio BIT, reinicia_numeracion_por_mes BIT)
CREATE TABLE numeracion_asientos (empresa INT, id_ejercicio INT, tipo_asiento INT, mes INT, numero INT)
CREATE TABLE meses (codigo INT PRIMARY KEY, detalle VARCHAR(20))
CREATE TABLE sexos (codigo INT PRIMARY KEY, detalle VARCHAR(20))
CREATE TABLE tipos_documentos (codigo INT PRIMARY KEY, detalle VARCHAR(20))
INSERT INTO monedas VALUES (1, 'PESOS', 1, 1, 1), (2, 'DOLARES', 1050.5, 0, 0)
INSERT INTO tipos_asientos_contables VALUES (1, 'DIARIO', 0, 0), (2, 'APERTURA', 1, 0), (3, 'MENSUAL', 0, 1)
INSERT INTO meses VALUES (1, 'ENERO'), (2, 'FEBRERO'), (3, 'MARZO'), (4, 'ABRIL'), (5, 'MAYO'), (6, 'JUNIO'), (7, 'JULIO'), (8, 'AGOSTO'),
  (9, 'SEPTIEMBRE'), (10, 'OCTUBRE'), (11, 'NOVIEMBRE'), (12, 'DICIEMBRE')
INSERT INTO sexos VALUES (1, 'FEMENINO'), (2, 'MASCULINO')
INSERT INTO tipos_documentos VALUES (1, 'DNI'), (2, 'PASAPORTE')
GO
-- Suppliers (base_complementos) and the purchases' payment orders (base_compras) the ledger with supplier joins.
CREATE DATABASE compras_empresa_1
GO
use complementos_empresa_1
CREATE TABLE proveedores (codigo INT PRIMARY KEY, razon_social VARCHAR(60))
GO
use compras_empresa_1
CREATE TABLE ordenes_pago (empresa INT, id_ejercicio INT, punto_venta_op INT, numero_op INT, proveedor INT)
GO
-- The short name of an entry type, which the journal and the ledgers print.
use complementos_empresa_1
ALTER TABLE tipos_asientos_contables ADD detalle_abr VARCHAR(5)
UPDATE tipos_asientos_contables SET detalle_abr = 'DI' WHERE codigo = 1
UPDATE tipos_asientos_contables SET detalle_abr = 'AP' WHERE codigo = 2
UPDATE tipos_asientos_contables SET detalle_abr = 'ME' WHERE codigo = 3
